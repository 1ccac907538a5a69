/*
 * Builds and runs every ship in play from data-driven templates. The constructor reads the ship,
 * Guvnor and speed-modifier definitions synchronously. loadShipData then queues the chosen ships'
 * models, textures and sounds, plus the Guvnor's and the speed modifiers', to the Loader under
 * "ShipAssets". updateShipManager polls each frame until that batch is done, then splits it into
 * the speed-modifier cache, the Guvnor and one shipContent template per ship. Only then do
 * createShip, createPlayer and createAIShipDock have templates to copy, after which active ships,
 * players and the Guvnor are updated and drawn together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using GeometryChallenge;
using SkinnedModel;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Holds the shared managers every ship is built with and hands them to each new Ship, Player
    /// and the Guvnor; activeShips and activePlayers are the lists the update and draw loops walk.
    /// </summary>
    public class ShipManager
    {
        //Game content used by this manager. null at this point, yet to be initialised
        List<ShipData> shipData;
        /// <summary>
        /// One entry per ship queued by loadShipData, filled in updateShipManager in reverse queue
        /// order. It stays empty until a load completes, so every creation method does nothing
        /// before then.
        /// </summary>
        List<shipContent> shipTemplates;
        public List<Ship> activeShips;
        public List<Player> activePlayers;
        public ContentManager content;
        public Loader loader;
        public Effect effect;
        public SurfaceManager surfaceManager;
        public Scene currentScene;
        public CollisionManager collisionManager;
        public EffectsManager effectsManager;
        public SoundManager soundManager;
        /// <summary>
        /// True from loadShipData until updateShipManager has unpacked the Loader's finished batch;
        /// while true, the update moves, collides and sinks nothing.
        /// </summary>
        public bool loadingShipData;
        /// <summary>
        /// Ship types in the order their assets were queued; index j here pairs with index j of the
        /// loaded model, texture and normal-map lists once the Guvnor and speed-modifier entries
        /// are peeled off.
        /// </summary>
        List<shipName> loadingShips;
        public HUDManager hudManager;
        public ShipEffectCache shipEffectCache;
        public Guvnor theGuvnor;
        /// <summary>
        /// Gates the Guvnor's update and draw; set by setGuvnor and cleared by deactivateGuvnor, so
        /// theGuvnor can exist while out of play.
        /// </summary>
        public bool guvnorActive;
        GuvnorData guvnorData;
        ShipSpeedModifierData speedModifierData;
        /// <summary>
        /// Rebuilt on each loadShipData and filled when loading completes; ships index it by
        /// modifierType when they receive their speed-bonus visuals, so those calls need a finished
        /// load.
        /// </summary>
        ShipSpeedModifierCache speedModifierContent;
        public AIManager aIManager;
        public GameModeManager gameManager;
        /// <summary>
        /// Pool of pre-built AI ships. shipDock, dockedShipsActive and dockedShipTypes are parallel
        /// lists: entry i of each describes the same ship, and all three grow together in
        /// createAIShipDock and are replaced together in clearAIShipDock.
        /// </summary>
        List<Ship> shipDock;
        List<bool> dockedShipsActive;
        List<shipName> dockedShipTypes;

        //Main methods
        public ShipManager(Loader loaderIn, Effect effectIn, SurfaceManager surfaceMangerIn, IServiceProvider services, string rootDirectory,
            List<string> shipDataLocations, CollisionManager collisionManagerIn, EffectsManager effectsManagerIn, SoundManager soundManagerIn)
        {
            Initialise(loaderIn, effectIn, surfaceMangerIn, services, rootDirectory, shipDataLocations, collisionManagerIn, effectsManagerIn, soundManagerIn);
        }

        /// <summary>
        /// Order matters here: the ContentManager must exist before the definitions are loaded
        /// through it, and those definitions must be in place before loadShipData reads them.
        /// </summary>
        void Initialise(Loader loaderIn, Effect effectIn, SurfaceManager surfaceMangerIn, IServiceProvider services, string rootDirectory,
            List<string> shipDataLocations, CollisionManager collisionManagerIn, EffectsManager effectsManagerIn, SoundManager soundManagerIn)
        {
            shipTemplates = new List<shipContent>();
            content = new ContentManager(services, rootDirectory);
            loader = loaderIn;
            effect = effectIn;
            surfaceManager = surfaceMangerIn;
            collisionManager = collisionManagerIn;
            effectsManager = effectsManagerIn;
            soundManager = soundManagerIn;
            shipData = new List<ShipData>();
            loadingShips = new List<shipName>();
            activeShips = new List<Ship>();
            activePlayers = new List<Player>();
            // Each path is loaded synchronously on this thread, so a missing asset throws from the
            // constructor; shipData ends up in the same order as shipDataLocations.
            for (int i = 0; i < shipDataLocations.Count; i++)
            {
                shipData.Add(content.Load<ShipData>(shipDataLocations[i]));
            }
            // The HUD manager is built from the same services and root directory and loads its
            // content immediately, outside the Loader.
            hudManager = new HUDManager(loader, effect, services, rootDirectory);
            hudManager.loadHUDContent();
            // Both data files are relative to the root directory; they are read once here and
            // reused by every later loadShipData and ship creation.
            guvnorData = content.Load<GuvnorData>(@"./Ships/ShipEffects/Guvnor/GuvnorDataXML");
            speedModifierData = content.Load<ShipSpeedModifierData>(@"./Ships/ShipBonus/ShipModifierDataXML");
            shipDock = new List<Ship>();
            dockedShipsActive = new List<bool>();
            dockedShipTypes = new List<shipName>();
        }
        /// <summary>
        /// Only records the scene for ships created afterwards; ships already built keep their old
        /// scene. updateCurrentScene pushes a new scene to existing objects.
        /// </summary>
        public void setCurrentScene(Scene sceneIn)
        {
            currentScene = sceneIn;
        }
        /// <summary>
        /// Pushes the scene to docked ships, players, active ships and the Guvnor. A docked ship
        /// that is also in activeShips receives the call twice.
        /// </summary>
        public void updateCurrentScene(Scene sceneIn)
        {
            currentScene = sceneIn;
            if(shipDock != null)
            {
                for (int i = 0; i < shipDock.Count; i++)
                {
                    shipDock[i].setCurrentScene(sceneIn);
                }
            }
            for (int i = 0; i < activePlayers.Count; i++)
            {
                activePlayers[i].setCurrentScene(sceneIn);
            }
            for (int i = 0; i < activeShips.Count; i++)
            {
                activeShips[i].setCurrentScene(sceneIn);
            }
            if (theGuvnor != null)
            {
                theGuvnor.setCurrentScene(sceneIn);
            }
        }
        /// <summary>
        /// Every creation path passes shipEffectCache to setupShipEffects, so this is set before
        /// any ship is created.
        /// </summary>
        public void setShipEffectCache(ShipEffectCache cacheIn)
        {
            shipEffectCache = cacheIn;
        }
        public void setAIManager(AIManager aIManagerIn)
        {
            aIManager = aIManagerIn;
        }
        /// <summary>
        /// returnAIShipToDock uses gameManager to report a tagged ship's ID, so it has to be set
        /// before any docked ship carrying an ID string dies.
        /// </summary>
        public void setGameModeManager(GameModeManager gameManagerIn)
        {
            gameManager = gameManagerIn;
        }
        /// <summary>
        /// Queues one asynchronous load and returns at once; the assets are not usable until
        /// updateShipManager sees the batch finished and sets loadingShipData back to false.
        /// </summary>
        public void loadShipData(List<shipName> shipsToLoad)
        {
            // A previous load is torn down first: its sounds leave the SoundManager and the
            // ContentManager is unloaded, so templates from it would point at released assets and
            // are cleared.
            if (shipTemplates.Count > 0)
            {
                unloadShipData();
                shipTemplates.Clear();
                loadingShips.Clear();
            }
            // Parallel name lists passed to the Loader. Their order is a contract with
            // updateShipManager: ships first in shipsToLoad order, then the Guvnor, then each
            // speed modifier; sounds are each ship's soundIDs followed by the Guvnor's launching
            // and collected sounds.
            List<List<string>> textureNames = new List<List<string>>();
            List<List<string>> normalMapNames = new List<List<string>>();
            List<string> modelNames = new List<string>();
            List<string> soundNames = new List<string>();
            // noAssets and colourTints both stay empty here.
            List<string> noAssets = new List<string>();
            List<List<string>> colourTints = new List<List<string>>();
            // For each requested type every shipData entry of that type is queued, so a type with
            // no definition is skipped silently. Example: shipsToLoad {Frigate, Cruiser} with two
            // modifiers gives models [frigate, cruiser, guvnor, modifier0, modifier1].
            for (int j = 0; j < shipsToLoad.Count; j++)
            {
                for (int i = 0; i < shipData.Count; i++)
                {
                    if (shipData[i].shipType == shipsToLoad[j])
                    {
                        textureNames.Add(shipData[i].floatingObjectData.textureNames);
                        normalMapNames.Add(shipData[i].floatingObjectData.normalMapNames);
                        modelNames.Add(shipData[i].floatingObjectData.modelName);
                        // loadingShips is appended in the same step as the model name, keeping the
                        // two lists index-aligned.
                        loadingShips.Add(shipsToLoad[j]);
                        for (int k = 0; k < shipData[i].soundIDs.Count; k++)
                        {
                            soundNames.Add(shipData[i].soundIDs[k]);
                        }
                    }
                }
            }
            textureNames.Add(guvnorData.textureNames);
            normalMapNames.Add(guvnorData.normalMapNames);
            modelNames.Add(guvnorData.modelName);
            soundNames.Add(guvnorData.launchingSoundName);
            soundNames.Add(guvnorData.collectedSoundName);
            // A fresh cache each load; it stays empty until the batch completes.
            speedModifierContent = new ShipSpeedModifierCache();
            // Speed modifiers each add a texture list, model and normal-map list but no sounds, so
            // the sound list still ends with the Guvnor's two sounds.
            for (int i = 0; i < speedModifierData.shipSpeedModifierData.Count; i++)
            {
                textureNames.Add(speedModifierData.shipSpeedModifierData[i].textureNames);
                modelNames.Add(speedModifierData.shipSpeedModifierData[i].modelName);
                normalMapNames.Add(speedModifierData.shipSpeedModifierData[i].normalMapNames);
            }
            // The Loader runs on its own thread, which updateShipManager checks through
            // threadActive, and is handed this manager's ContentManager, which is why
            // unloadShipData can release these assets with content.Unload.
            loader.loadData(textureNames, normalMapNames, modelNames, soundNames, noAssets, "ShipAssets", content, colourTints);
            loadingShipData = true;
        }
        /// <summary>
        /// Removes each loaded type's sounds by ID and the Guvnor's sounds, then unloads the
        /// ContentManager. loadShipData only calls it when templates exist, and templates and
        /// theGuvnor are created in the same step.
        /// </summary>
        public void unloadShipData()
        {
            for (int i = 0; i < shipTemplates.Count; i++)
            {
                for (int j = 0; j < shipData.Count; j++)
                {
                    if (shipData[j].shipType == shipTemplates[i].shipType)
                    {
                        for (int k = 0; k < shipData[j].soundIDs.Count; k++)
                        {
                            soundManager.removeSound(shipData[j].soundIDs[k]);
                        }
                    }
                }
            }
            theGuvnor.clearGuvnorSoundsFromManager();
            // Releases everything loaded through this ContentManager, the definitions read in
            // Initialise among them.
            content.Unload();
        }
        /// <summary>
        /// Builds a live AI ship from the template of the given type and puts it straight into
        /// activeShips and the collision manager, bypassing the dock. Does nothing if loading has
        /// not finished or no template matches; if several templates share the type, one ship is
        /// made per match.
        /// </summary>
        public void createShip(shipName shipNameIn, WeaponCache weaponCacheIn, Random rNGIn, GraphicsDevice deviceIn)
        {
            if (shipTemplates.Count != 0)
            {
                for (int i = 0; i < shipTemplates.Count; i++)
                {
                    if (shipTemplates[i].shipType == shipNameIn)
                    {
                        Ship AIship = new Ship(surfaceManager, effectsManager, soundManager, this);
                        // The template's textures, model and lists are passed by reference, so all
                        // ships of a type share them.
                        AIship.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        AIship.setCurrentScene(currentScene);
                        // AI ships pass 0.25f as the third bob argument where players pass -0.5f,
                        // so the two bob out of step.
                        AIship.setBobParameters(shipTemplates[i].position.Y, 0.2f, 0.25f, 2.5f);
                        AIship.setShipSpecificContent(shipTemplates[i].maxLife, shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        AIship.setStatus(true, true, true);
                        // Weapons are generated before their draw variables are set, and ship
                        // effects come after both; every creation path keeps this order.
                        AIship.generateWeapons(weaponCacheIn, rNGIn);
                        AIship.setWeaponDrawVariables(effect, deviceIn);
                        AIship.setupShipEffects(shipEffectCache);
                        // Each speed-modifier type gets its visual and animations on the ship by
                        // looking up the loaded model and textures in speedModifierContent by
                        // modifierType, so this needs the cache filled by a completed load.
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data i the list
                        {
                            AIship.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            AIship.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        // AI ships get setAIController after their visuals; createPlayer uses
                        // setController instead.
                        AIship.setAIController();
                        activeShips.Add(AIship);
                        collisionManager.addShip(AIship);
                    }
                }
            }
        }
        /// <summary>
        /// Same build as createShip, except maxLife is scaled by lifeModIn and truncated toward
        /// zero: maxLife 100 with lifeModIn 1.25 gives 125, and with 0.333 gives 33.
        /// </summary>
        public void createShipWithLifeMod(shipName shipNameIn, WeaponCache weaponCacheIn, Random rNGIn, GraphicsDevice deviceIn, float lifeModIn)
        {
            //creates a ship with something modifier on its life
            if (shipTemplates.Count != 0)
            {
                for (int i = 0; i < shipTemplates.Count; i++)
                {
                    if (shipTemplates[i].shipType == shipNameIn)
                    {
                        Ship AIship = new Ship(surfaceManager, effectsManager, soundManager, this);
                        AIship.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        AIship.setCurrentScene(currentScene);
                        AIship.setBobParameters(shipTemplates[i].position.Y, 0.2f, 0.25f, 2.5f);
                        AIship.setShipSpecificContent((int)(shipTemplates[i].maxLife * lifeModIn), shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        AIship.setStatus(true, true, true);
                        AIship.generateWeapons(weaponCacheIn, rNGIn);
                        AIship.setWeaponDrawVariables(effect, deviceIn);
                        AIship.setupShipEffects(shipEffectCache);
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data i the list
                        {
                            AIship.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            AIship.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        AIship.setAIController();
                        activeShips.Add(AIship);
                        collisionManager.addShip(AIship);
                    }
                }
            }
        }
        /// <summary>
        /// Reuses the first idle docked ship of the requested type instead of building a new one.
        /// Its lingering ship effect is killed, its max life rescaled from the template, its weapon
        /// replaced and its bonus and ID reset. It is then dropped at dropVectorIn and registered
        /// as active and collidable. If every docked ship of that type is already active, the call
        /// does nothing.
        /// </summary>
        public void addNewAIShip(shipName shipNameIn, float lifeModIn, Vector3 dropVectorIn, WeaponLabel weaponIn, int rateOfFireIncrease, float damageIncrease, string ID)
        {
            for(int i = 0; i < shipDock.Count; i++)
            {
                if(dockedShipTypes[i] == shipNameIn)
                {
                    if(!dockedShipsActive[i])
                    {
                        shipDock[i].shipEffectManager.killEffect();
                        for (int j = 0; j < shipTemplates.Count; j++)
                        {
                            if (shipTemplates[j].shipType == dockedShipTypes[i])
                            {
                                // Life is taken from the template, not the ship's current value,
                                // so scaling does not compound across reuses: a template maxLife
                                // of 80 with lifeModIn 1.5 gives 120 every time.
                                shipDock[i].changeMaxLife((int)(shipTemplates[j].maxLife * lifeModIn), true);
                            }
                        }
                        // WeaponLabel.CannonBall gives a plain cannon. Any other label is added as a
                        // bomb of that label.
                        if(weaponIn == WeaponLabel.CannonBall)
                        {
                            shipDock[i].weapons.addNewWeapon(WeaponType.Basic, weaponIn, 0);
                        }
                        else
                        {
                            shipDock[i].weapons.addNewWeapon(WeaponType.Special, weaponIn, 0);

                        }
                        // -1 for both values means no bonus; the old bonus is cleared on both
                        // paths, so a reused ship does not keep its previous bonus.
                        if (rateOfFireIncrease == -1 && damageIncrease == -1)
                        {
                            shipDock[i].weapons.clearBonus();
                        }
                        else
                        {
                            shipDock[i].weapons.clearBonus();
                            shipDock[i].weapons.addBonus(rateOfFireIncrease, 0, damageIncrease, 0, -1);
                        }
                        // An empty ID clears any tag left from the ship's last use, so
                        // returnAIShipToDock raises no event for it.
                        if (ID != "")
                        {
                            shipDock[i].setIDString(ID);
                        }
                        else
                        {
                            shipDock[i].clearIDString();
                        }
                        // dropShip runs before the ship joins activeShips, and the ship is added
                        // to collisions by reading it back from the end of the list it was just
                        // appended to.
                        shipDock[i].dropShip(dropVectorIn);
                        activeShips.Add(shipDock[i]);
                        collisionManager.addShip(activeShips[activeShips.Count - 1]);
                        // Marking it active stops later calls from picking the same slot, and
                        // break ends the search after one ship.
                        dockedShipsActive[i] = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Frees the dock slot holding this ship and clears its fired shots, but leaves removing it
        /// from activeShips to the caller; updateShipManager removes it right after this call.
        /// Ships not in the dock, such as those from createShip, are ignored. A non-empty IDString
        /// is passed to the game mode manager as an event.
        /// </summary>
        public void returnAIShipToDock(Ship shipToReturn)
        {
            for(int i = 0; i < shipDock.Count; i++)
            {
                if(shipDock[i] == shipToReturn)
                {
                    dockedShipsActive[i] = false;
                    shipDock[i].weapons.clearFiredShots();
                    if (shipDock[i].IDString != "")
                    {
                        gameManager.onGameEvent(shipDock[i].IDString);
                    }
                }
            }
        }
        /// <summary>
        /// Sends every docked ship currently in activeShips back to the dock, taking it out of
        /// collisions and clearing its particles and shots; ships built by createShip or
        /// createShipWithLifeMod stay in activeShips.
        /// </summary>
        public void returnAllAIShipsToDock()
        {
            for (int j = 0; j < activeShips.Count; j++)
            {
                for (int i = 0; i < shipDock.Count; i++)
                {
                    if (shipDock[i] == activeShips[j])
                    {
                        dockedShipsActive[i] = false;
                        collisionManager.removeShip(activeShips[j]);
                        shipDock[i].clearParticleEffect();
                        shipDock[i].weapons.clearFiredShots();
                        activeShips.RemoveAt(j); //Remove reference from activeShips
                        j--;  //Subtract index value so j will be referencing the next index in the list after .RemoveAt()
                        break;              // Break out of the loop looking for the appropriate ship to remove
                    }
                }
            }
        }
        /// <summary>
        /// Pre-builds four AI ships for each Frigate, Cruiser and Destroyer template, so one
        /// template of each gives a dock of 12; other types get none. Docked ships are fully set up
        /// but stay out of activeShips and the collision manager until addNewAIShip drops them.
        /// Calling this again appends another set.
        /// </summary>
        public void createAIShipDock(WeaponCache weaponCacheIn, Random rNGIn, GraphicsDevice deviceIn)
        {
            for (int i = 0; i < shipTemplates.Count; i++)
            {
                // The three blocks differ only in the type tested and recorded; dock entries
                // follow template order, which is the reverse of loadShipData's queue order.
                if (shipTemplates[i].shipType == shipName.Frigate)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        Ship AIship = new Ship(surfaceManager, effectsManager, soundManager, this);
                        AIship.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        AIship.setCurrentScene(currentScene);
                        AIship.setBobParameters(shipTemplates[i].position.Y, 0.2f, 0.25f, 2.5f);
                        AIship.setShipSpecificContent(shipTemplates[i].maxLife, shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        AIship.setStatus(true, true, true);
                        AIship.generateWeapons(weaponCacheIn, rNGIn);
                        AIship.setWeaponDrawVariables(effect, deviceIn);
                        AIship.setupShipEffects(shipEffectCache);
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data in the list
                        {
                            AIship.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            AIship.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        AIship.setAIController();
                        shipDock.Add(AIship);
                        // Each new ship starts idle, and its type is stored alongside it so
                        // addNewAIShip can search by type.
                        dockedShipsActive.Add(false);
                        dockedShipTypes.Add(shipName.Frigate);
                    }
                }
                if (shipTemplates[i].shipType == shipName.Cruiser)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        Ship AIship = new Ship(surfaceManager, effectsManager, soundManager, this);
                        AIship.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        AIship.setCurrentScene(currentScene);
                        AIship.setBobParameters(shipTemplates[i].position.Y, 0.2f, 0.25f, 2.5f);
                        AIship.setShipSpecificContent(shipTemplates[i].maxLife, shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        AIship.setStatus(true, true, true);
                        AIship.generateWeapons(weaponCacheIn, rNGIn);
                        AIship.setWeaponDrawVariables(effect, deviceIn);
                        AIship.setupShipEffects(shipEffectCache);
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data in the list
                        {
                            AIship.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            AIship.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        AIship.setAIController();
                        shipDock.Add(AIship);
                        dockedShipsActive.Add(false);
                        dockedShipTypes.Add(shipName.Cruiser);
                    }
                }
                if (shipTemplates[i].shipType == shipName.Destroyer)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        Ship AIship = new Ship(surfaceManager, effectsManager, soundManager, this);
                        AIship.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        AIship.setCurrentScene(currentScene);
                        AIship.setBobParameters(shipTemplates[i].position.Y, 0.2f, 0.25f, 2.5f);
                        AIship.setShipSpecificContent(shipTemplates[i].maxLife, shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        AIship.setStatus(true, true, true);
                        AIship.generateWeapons(weaponCacheIn, rNGIn);
                        AIship.setWeaponDrawVariables(effect, deviceIn);
                        AIship.setupShipEffects(shipEffectCache);
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data in the list
                        {
                            AIship.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            AIship.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        AIship.setAIController();
                        shipDock.Add(AIship);
                        dockedShipsActive.Add(false);
                        dockedShipTypes.Add(shipName.Destroyer);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the three parallel lists together so their indexes stay aligned; ships already
        /// taken from the dock remain in activeShips and the collision manager.
        /// </summary>
        public void clearAIShipDock()
        {
            shipDock = new List<Ship>();
            dockedShipsActive = new List<bool>();
            dockedShipTypes = new List<shipName>();
        }
        /// <summary>
        /// Builds a player ship from the template, gives it a controller (AI or the given pad) and
        /// registers it with the player list, the HUD and collisions. Unlike AI ships it goes
        /// straight into play and is never docked.
        /// </summary>
        public void createPlayer(shipName shipNameIn, bool isAIPlayer, PlayerIndex playerIndexIn, WeaponCache weaponCacheIn, Random rNGIn, GraphicsDevice deviceIn)
        {
            if (shipTemplates.Count != 0)
            {
                for (int i = 0; i < shipTemplates.Count; i++)
                {
                    if (shipTemplates[i].shipType == shipNameIn)
                    {
                        Player playerIn = new Player(surfaceManager, effectsManager, soundManager, this);
                        playerIn.setContent(shipTemplates[i].textures, shipTemplates[i].normalMaps, shipTemplates[i].model, shipTemplates[i].meshNames, shipTemplates[i].scale,
                            shipTemplates[i].rotation, shipTemplates[i].position, effect, shipTemplates[i].collisionSphereRadius);
                        playerIn.setCurrentScene(currentScene);
                        playerIn.setBobParameters(shipTemplates[i].position.Y, 0.2f, -0.5f, 2.5f);  //Slight offset with phase for bobbing speed so ships dont look so synchronsied
                        playerIn.setShipSpecificContent(shipTemplates[i].maxLife, shipTemplates[i].maxSpeed, shipTemplates[i].momentumDecayRate,
                            shipTemplates[i].turnSpeed, shipTemplates[i].numberOfCannons, shipTemplates[i].cannonAngles, shipTemplates[i].cannonPositions, shipTemplates[i].soundIDs, shipTemplates[i].collisionSphereOffset);
                        playerIn.setStatus(true, true, true);
                        playerIn.generateWeapons(weaponCacheIn, rNGIn);
                        playerIn.setWeaponDrawVariables(effect, deviceIn);
                        // The controller is set after weapons and before ship effects;
                        // playerIn.playerIndex is read just below for the HUD name.
                        playerIn.setController(isAIPlayer, playerIndexIn);
                        playerIn.setupShipEffects(shipEffectCache);
                        for (int speedModifierIndex = 0; speedModifierIndex < speedModifierData.shipSpeedModifierData.Count; speedModifierIndex++) //Should guarrantee this is caled as it wont exectue unless there is ship boost data in the list
                        {
                            playerIn.shipSpeedBonus.setNewVisual(speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].textures,
                                speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].normalMaps, speedModifierContent.shipSpeedModifierContent[speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType].model,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].meshNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].animationNames, speedModifierData.shipSpeedModifierData[speedModifierIndex].position, speedModifierData.shipSpeedModifierData[speedModifierIndex].scale,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].rotation, speedModifierData.shipSpeedModifierData[speedModifierIndex].soundName, speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType,
                                speedModifierData.shipSpeedModifierData[speedModifierIndex].offsetPosition);
                            playerIn.shipSpeedBonus.setupAnimations(speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                        }
                        activePlayers.Add(playerIn);
                        playerIn.setHUDManager(hudManager);
                        hudManager.addPlayerHUD(playerIn);
                        // Concatenating a PlayerIndex enum uses its name, so PlayerIndex.Two
                        // yields the label "Player Two".
                        hudManager.setHUDPlayerName(playerIn.playerIndex, "Player " + playerIn.playerIndex);
                        collisionManager.addPlayer(playerIn);
                    }
                }
            }
        }
        /// <summary>
        /// Runs in two modes. While loadingShipData is true it only watches for the Loader's
        /// finished batch and unpacks it, and nothing moves. Afterwards it updates every active
        /// ship, every player and, if in play, the Guvnor. The HUD updates in both modes.
        /// </summary>
        public void updateShipManager(GameTime gameTimeIn, Random rNGIn)
        {
            //If the ShipManager is still loading this will look to complete the final aspects of loading and creating the physical aspects of the data
            if (loadingShipData == true)
            {
                
                // The batch is only read once the Loader thread has stopped, so its lists are not
                // still growing while they are taken apart here.
                if (loader.threadActive == false)
                {
                    for (int i = 0; i < loader.loadedItems.Count; i++)
                    {
                        if (loader.loadedItems[i].identifier == "ShipAssets" && loader.loadedItems[i].counter == 3) //Index of 3 means the relevant data is fully loaded and ready to be assigned to relevant values and objects
                        {
                            // All unpacking pops from the end of the loaded lists, undoing the
                            // order built in loadShipData: speed modifiers first, then the Guvnor,
                            // then ships. Example with ships {Frigate, Cruiser} and two modifiers:
                            // models [F, C, G, M0, M1] lose M1, then M0, then G, leaving [F, C].
                            loadedData loadedShipAssets = loader.loadedItems[i];
                            for (int speedModifierIndex = speedModifierData.shipSpeedModifierData.Count - 1; speedModifierIndex >= 0; speedModifierIndex--)  //Counting backwards, so what we add to the speedModifierContent cache is in index order by the end of it
                            {
                                // Each mesh part of the modifier model gets its own clone of the
                                // shared effect, so parameters set on one part's effect do not
                                // change the others or the original.
                                foreach (ModelMesh mesh in loadedShipAssets.loadedModels[loadedShipAssets.loadedModels.Count - 1].Meshes)
                                {
                                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                                    {
                                        meshPart.Effect = effect.Clone();
                                    }
                                }
                                speedModifierContent.addLoadedContent(
                                    loadedShipAssets.loadedTextures[loadedShipAssets.loadedTextures.Count - 1], loadedShipAssets.loadedModels[loadedShipAssets.loadedModels.Count - 1],
                                    loadedShipAssets.loadedNormalMaps[loadedShipAssets.loadedNormalMaps.Count - 1], speedModifierData.shipSpeedModifierData[speedModifierIndex].modifierType);
                                loadedShipAssets.loadedTextures.RemoveAt(loadedShipAssets.loadedTextures.Count - 1);
                                loadedShipAssets.loadedModels.RemoveAt(loadedShipAssets.loadedModels.Count - 1);
                                loadedShipAssets.loadedNormalMaps.RemoveAt(loadedShipAssets.loadedNormalMaps.Count - 1);
                            }
                            // The Guvnor is created fresh on each completed load; once the
                            // modifiers are removed, its assets sit at the end of the texture,
                            // normal-map and model lists.
                            theGuvnor = new Guvnor(surfaceManager);
                            int GuvnorIndex = loadedShipAssets.loadedTextures.Count - 1;
                            theGuvnor.setContent(loadedShipAssets.loadedTextures[GuvnorIndex], loadedShipAssets.loadedNormalMaps[GuvnorIndex],
                                loadedShipAssets.loadedModels[GuvnorIndex], guvnorData.meshNames, guvnorData.scale, guvnorData.rotation,
                                guvnorData.startPosition, effect, guvnorData.collisionSphereRadius);
                            theGuvnor.setCurrentScene(currentScene);
                            theGuvnor.setRandomNumGen(rNGIn);
                            theGuvnor.setCollisionManager(collisionManager);
                            theGuvnor.setBobParameters(-2.25f, 0.2f, 0.5f, 2f);  //Slight offset with phase for bobbing speed so ships dont look so synchronsied
                            theGuvnor.setSounds(guvnorData.launchingSoundName, guvnorData.collectedSoundName);
                            // The Guvnor's two sounds are the last two queued, launching at
                            // Count-2 and collected at Count-1; both are removed after
                            // registration, so the sounds left belong to ships only.
                            soundManager.addSound
                                (loadedShipAssets.loadedSoundEffects[loadedShipAssets.loadedSoundEffects.Count - 2], guvnorData.launchingSoundName);
                            soundManager.addSound
                                (loadedShipAssets.loadedSoundEffects[loadedShipAssets.loadedSoundEffects.Count - 1], guvnorData.collectedSoundName);
                            theGuvnor.setSoundManager(soundManager);
                            loadedShipAssets.loadedSoundEffects.RemoveAt(loadedShipAssets.loadedSoundEffects.Count - 1);
                            loadedShipAssets.loadedSoundEffects.RemoveAt(loadedShipAssets.loadedSoundEffects.Count - 1);
                            loadedShipAssets.loadedTextures.RemoveAt(GuvnorIndex);
                            loadedShipAssets.loadedNormalMaps.RemoveAt(GuvnorIndex);
                            loadedShipAssets.loadedModels.RemoveAt(GuvnorIndex);
                            //Only model + normal maps + textures remain in the list, with count corresponding to the correct ship they are in
                            //Create ship templates with the data
                            for (int j = loadedShipAssets.loadedModels.Count - 1; j >= 0; j--)
                            {
                                shipContent shipContentToAdd = new shipContent();
                                for (int k = 0; k < shipData.Count; k++)
                                {
                                    if (shipData[k].shipType == loadingShips[j])
                                    {
                                        // The template holds references to the loaded lists and
                                        // model, and to the shipData lists and arrays for cannons,
                                        // mesh names and sound IDs; nothing is deep-copied.
                                        shipContentToAdd.textures = loadedShipAssets.loadedTextures[j];
                                        shipContentToAdd.model = loadedShipAssets.loadedModels[j];
                                        shipContentToAdd.normalMaps = loadedShipAssets.loadedNormalMaps[j];
                                        shipContentToAdd.cannonAngles = shipData[k].cannonAngles;
                                        shipContentToAdd.cannonPositions = shipData[k].cannonPositions;
                                        shipContentToAdd.maxLife = shipData[k].maxLife;
                                        shipContentToAdd.maxSpeed = shipData[k].maxSpeed;
                                        shipContentToAdd.meshNames = shipData[k].floatingObjectData.meshNames;
                                        shipContentToAdd.momentumDecayRate = shipData[k].momentumDecayRate;
                                        shipContentToAdd.numberOfCannons = shipData[k].numberOfCannons;
                                        shipContentToAdd.position = shipData[k].floatingObjectData.startPosition;
                                        shipContentToAdd.rotation = shipData[k].floatingObjectData.rotation;
                                        shipContentToAdd.scale = shipData[k].floatingObjectData.scale;
                                        shipContentToAdd.shipClass = shipData[k].shipClass;
                                        shipContentToAdd.shipType = shipData[k].shipType;
                                        shipContentToAdd.turnSpeed = shipData[k].turnSpeed;
                                        shipContentToAdd.collisionSphereRadius = shipData[k].floatingObjectData.collisionSphereRadius;
                                        shipContentToAdd.soundIDs = shipData[k].soundIDs;
                                        shipContentToAdd.collisionSphereOffset = shipData[k].collisionSphereOffset;
                                        List<SoundEffect> shipSoundEffects = new List<SoundEffect>();
                                        // Pops ship sounds from the end in reverse soundIDs order
                                        // and pairs each with its ID. Example with soundIDs [fire,
                                        // hit] and sounds [..., fire, hit]: l=1 pops hit for
                                        // "hit", then l=0 pops fire for "fire". Inserting at 0
                                        // keeps shipSoundEffects[0] as the effect just popped.
                                        for (int l = shipData[k].soundIDs.Count - 1; l >= 0; l--)
                                        {
                                            shipSoundEffects.Insert(0, loadedShipAssets.loadedSoundEffects[loadedShipAssets.loadedSoundEffects.Count - 1]);
                                            loadedShipAssets.loadedSoundEffects.RemoveAt(loadedShipAssets.loadedSoundEffects.Count - 1);
                                            soundManager.addSound(shipSoundEffects[0], shipData[k].soundIDs[l]);
                                        }
                                    }
                                }
                                shipTemplates.Add(shipContentToAdd);
                            }

                            // The batch is flagged as retrieved by reading the element out,
                            // setting dataRetrieved and writing it back, which keeps the change
                            // whether loadedData is a value or a reference type.
                            loadedData copyToAlter = loader.loadedItems[i];
                            copyToAlter.dataRetrieved = true;
                            loader.loadedItems[i] = copyToAlter;
                            // Clearing the flag ends loading mode, so from the next call ships are
                            // updated instead.
                            loadingShipData = false;
                        }
                    }
                }
            }
            else
            {
                // Sinking ships are taken out of collisions on every frame they sink. Dead ones go
                // back to the dock and are removed, with i-- so the ship that slides into slot i
                // is not skipped.
                for (int i = 0; i < activeShips.Count; i++)
                {
                    activeShips[i].updateFloatingObject(gameTimeIn, rNGIn);
                    if (activeShips[i].isSinking == true) //Remove ship from collision detecion when it begins to sink
                    {
                        collisionManager.removeShip(activeShips[i]);
                    }
                    if (activeShips[i].dead == true)
                    {
                        returnAIShipToDock(activeShips[i]);
                        activeShips.RemoveAt(i);
                        i--;
                    }
                }
                // Players are never removed from activePlayers here: a sinking player stays in the
                // list, leaves collisions and loses its point sprite, and dropPlayer later adds it
                // back to collisions.
                for (int i = 0; i < activePlayers.Count; i++)
                {
                    activePlayers[i].updateFloatingObject(gameTimeIn, rNGIn);
                    if (activePlayers[i].isSinking == true)
                    {
                        collisionManager.removePlayer(activePlayers[i]);  //Remove ship from collision detecion when it begins to sink
                        if(effectsManager.playerHasPointSprite[activePlayers[i].playerIndex])
                        {
                            effectsManager.removeMovingAnimatedPointSprite(activePlayers[i]);
                        }
                    }
                    else
                    {
                        // The BButton sprite is added when the player's ship effect is active, is
                        // not NoEffect and no sprite is shown, and is removed once the effect
                        // ends; playerHasPointSprite, indexed by playerIndex, keeps it from being
                        // added twice.
                        if (activePlayers[i].shipEffectManager.effectActive && effectsManager.playerHasPointSprite[activePlayers[i].playerIndex] == false 
                            && activePlayers[i].shipEffectManager.currentShipEffect.shipEffectType != shipEffect.NoEffect)
                        {
                            effectsManager.addNewMovingAnimatedPointSprite(activePlayers[i], "BButton", 16f);
                        }
                        else if(!activePlayers[i].shipEffectManager.effectActive && effectsManager.playerHasPointSprite[activePlayers[i].playerIndex])
                        {
                            effectsManager.removeMovingAnimatedPointSprite(activePlayers[i]);
                        }
                    }
                }
                if(guvnorActive == true) //Only update the Guvnor if he is in play
                {
                    theGuvnor.updateFloatingObject(gameTimeIn, rNGIn);
                }
            }
            hudManager.updateHUDManager();
        }
        /// <summary>
        /// Draws live AI ships, then players, then the Guvnor when in play; any object with dead
        /// set is skipped even while it is still in a list.
        /// </summary>
        public void drawShips(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            for (int i = 0; i < activeShips.Count; i++)
            {
                if (activeShips[i].dead == false)
                {
                    activeShips[i].drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
            for (int i = 0; i < activePlayers.Count; i++)
            {
                if (activePlayers[i].dead == false)
                {
                    activePlayers[i].drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
            if(guvnorActive == true)
            {
                theGuvnor.drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
            }
        }
        /// <summary>
        /// Like drawShips, but leaves the Guvnor out and calls each object's drawShipOnly instead
        /// of drawFloatingObject.
        /// </summary>
        public void drawShipsOnly(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            for (int i = 0; i < activeShips.Count; i++)
            {
                if (activeShips[i].dead == false)
                {
                    activeShips[i].drawShipOnly(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
            for (int i = 0; i < activePlayers.Count; i++)
            {
                if (activePlayers[i].dead == false)
                {
                    activePlayers[i].drawShipOnly(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
        }
        /// <summary>
        /// Draws the weapons of every live AI ship and player. No GraphicsDevice is passed here;
        /// each ship was given the device and effect through setWeaponDrawVariables when it was
        /// built.
        /// </summary>
        public void drawShipWeapons(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            for (int i = 0; i < activeShips.Count; i++)
            {
                if (activeShips[i].dead == false)
                {
                     activeShips[i].drawShipWeapons(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
            for (int i = 0; i < activePlayers.Count; i++)
            {
                if (activePlayers[i].dead == false)
                {
                    activePlayers[i].drawShipWeapons(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
        }
        public void drawHUDs(SpriteBatch spritebatch, Matrix spriteBatchScaleIn)
        {
            hudManager.drawHUDS(spritebatch, spriteBatchScaleIn);
        }
        /// <summary>
        /// Drops every player with this index at positionIn and puts it back into collisions,
        /// undoing the removal updateShipManager made when it began sinking.
        /// </summary>
        public void dropPlayer(Vector3 positionIn, PlayerIndex playerIndexIn)
        {
            for (int i = 0; i < activePlayers.Count; i++)
            {
                if (activePlayers[i].playerIndex == playerIndexIn)
                {
                    activePlayers[i].dropShip(positionIn);
                    collisionManager.addPlayer(activePlayers[i]);
                }
            }
        }
        /// <summary>
        /// Removes the Guvnor first so the add that follows does not register it twice, then resets
        /// it to its start position and puts it in play. Requires theGuvnor from a completed load.
        /// </summary>
        public void setGuvnor()
        {
            theGuvnor.removeFromCollisionManager();
            theGuvnor.setPosition(guvnorData.startPosition);
            theGuvnor.setStatus(true, true, true);
            guvnorActive = true;
            theGuvnor.addToCollisionManager();
        }
        /// <summary>
        /// Only moves the Guvnor; guvnorActive and collisions are unchanged.
        /// </summary>
        public void placeGuvnor(Vector3 positionIn)
        {
            theGuvnor.setPosition(positionIn);
        }
        /// <summary>
        /// Does nothing before the first completed load, while theGuvnor is still null.
        /// </summary>
        public void deactivateGuvnor()
        {
            if(theGuvnor != null)
            {
                guvnorActive = false;
                theGuvnor.setStatus(false, false, false);
                theGuvnor.removeFromCollisionManager();
            }
        }
        /// <summary>
        /// Takes every active ship out of collisions and clears its particle effect before emptying
        /// the list; the dock flags are left as they are.
        /// </summary>
        public void clearShips()
        {
            for(int i = 0; i < activeShips.Count; i++)
            {
                collisionManager.removeShip(activeShips[i]);
                activeShips[i].clearParticleEffect();
            }
            activeShips.Clear();
        }
        /// <summary>
        /// Also stops rumble and removes every HUD, since createPlayer registered each player with
        /// the HUD manager.
        /// </summary>
        public void clearPlayers()
        {
            for (int i = 0; i < activePlayers.Count; i++)
            {
                collisionManager.removePlayer(activePlayers[i]);
                activePlayers[i].clearParticleEffect();
                activePlayers[i].vibrationController.stopAllVibrations();
            }
            activePlayers.Clear();
            hudManager.removeHUDS();
        }
        
        /// <summary>
        /// Stops vibration on every player and changes nothing else.
        /// </summary>
        public void stopAllPlayerVibrations()
        {
            for (int i = 0; i < activePlayers.Count; i++)
            {
                activePlayers[i].vibrationController.stopAllVibrations();
            }
        }
    }

    // a ship type's data with its loaded assets, the template every ship of that type is built from
    internal struct shipContent
    {
        /// <summary>
        /// Copying this struct copies the references only, so the texture and normal-map lists, the
        /// model, the arrays and the sound ID list are shared by every copy and every ship built
        /// from it.
        /// </summary>
        public List<Texture2D> textures;
        public Model model;
        public List<Texture2D> normalMaps;
        public List<string> meshNames;
        public Vector3 scale;
        public Vector3 rotation;
        public Vector3 position;
        public float collisionSphereRadius;
        public int maxLife;
        public float maxSpeed;
        public float momentumDecayRate;
        public float turnSpeed;
        public int numberOfCannons;
        /// <summary>
        /// cannonAngles and cannonPositions come straight from shipData and are handed to each ship
        /// along with numberOfCannons.
        /// </summary>
        public float[] cannonAngles;
        public Vector3[] cannonPositions;
        public List<string> soundIDs;
        public Vector3 collisionSphereOffset;
        public shipClass shipClass;
        public shipName shipType;
    }
}
