using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// This object handles creating the weapons for a ship and firing, drawing and updating all the spawned shots.
    /// </summary>
    public class WeaponManager
    {
        /// <summary>
        /// Reference to the normal weapon object
        /// </summary>
        public Weapon normalShot;
        /// <summary>
        /// Reference to the bonus weapon object
        /// </summary>
        public BonusWeapon bonusShot;
        /// <summary>
        /// Reference to the special weapon object
        /// </summary>
        public SpecialWeapon specialShot;
        /// <summary>
        /// Struct that contains modifiers when using any of the bonus weapons
        /// </summary>
        public bonusModifier weaponModifiers;

        /// <summary>
        /// Reference to the ship this weapon manager is used for
        /// </summary>
        public Ship ship;
        /// <summary>
        /// Reference to the weapon cache
        /// </summary>
        WeaponCache weaponCache;
        /// <summary>
        /// Reference to a random number generator
        /// </summary>
        public Random rNG;

        // Various states
        public bool bonusModifierActive;
        /// <summary>
        /// The bonus weapon replaces the normal shot in fireWeapons while this flag is set.
        /// </summary>
        public bool bonusShotActive;
        public bool specialShotAvailable;
        /// <summary>
        /// A special shot can only be fired once it is both available and armed; armSpecial sets
        /// the armed flag.
        /// </summary>
        public bool specialShotArmed;

        /// <summary>
        /// Cannon vectors passed by ref from the ship object
        /// </summary>
        public cannonAngle[] cannons;
        /// <summary>
        /// Collection of shots in the water being processed
        /// </summary>
        public List<Weapon> firedShots;

        /// <summary>
        /// Status whether or not the weapon manager has been initialised (by retrieving weapon data from the weapon cache)
        /// </summary>
        public bool ready = false;

        /// <summary>
        /// Copied from the weapon cache during initialisation, so it is only valid if the cache has
        /// been given one already.
        /// </summary>
        public AIManager aiManager;

        /// <summary>
        /// Height of the cannons
        /// </summary>
        float cannonElevation;

        /// <summary>
        /// Constructor to set properties passed by other objects
        /// </summary>
        /// <param name="shipIn">Reference to the ship this weapon manager is being used for</param>
        /// <param name="weaponCacheIn">Reference to the weapon cache</param>
        /// <param name="rNGIn">Reference to a random number generator</param>
        public WeaponManager(Ship shipIn, WeaponCache weaponCacheIn, Random rNGIn)
        {
            // All set-up happens in Initialise so that the same order applies whichever way the
            // manager is built.
            Initialise(shipIn, weaponCacheIn, rNGIn);
        }

        /// <summary>
        /// Sets up the weapons
        /// </summary>
        /// <param name="shipIn">Reference to the ship this weapon manager is being used for</param>
        /// <param name="weaponCacheIn">Reference to the weapon cache</param>
        /// <param name="rNGIn">Reference to a random number generator</param>
        private void Initialise(Ship shipIn, WeaponCache weaponCacheIn, Random rNGIn)
        {
            // The list is created before anything else so the update and draw loops never see
            // null, even when the weapon content is not loaded yet.
            firedShots = new List<Weapon>();

            ship = shipIn;
            weaponCache = weaponCacheIn;
            // If content is not loaded yet, ready stays false and updateWeaponManager retries
            // every frame until it can create the normal weapon.
            if (weaponCache.contentLoaded)
            {
                addNewWeapon(WeaponType.Basic, WeaponLabel.CannonBall, 0);
                ready = true;
            }
            rNG = rNGIn;
            // Starts every ship with a zeroed modifier and no bonus active.
            clearBonus();

            aiManager = weaponCache.aIManager;
        }

        /// <summary>
        /// Creates a new weapon object from a weapon and adds it to the object collection. Typically used when a bonus weapon is aquired and must be registered to the manager as active.
        /// </summary>
        /// <param name="weaponType">Enum of the weapon's type (normal, bonus or special)</param>
        /// <param name="weaponName">Enum of the weapon's label (cannon, rocket, etc.)</param>
        /// <param name="duration">The starting duration if the weapon is a bonus weapon</param>
        public void addNewWeapon(WeaponType weaponType, WeaponLabel weaponName, int duration)
        {
            // Every template with a matching label is used, so if there are duplicates the last
            // one wins; if none match, nothing changes.
            for (int i = 0; i < weaponCache.weaponTemplates.Count; i++)
            {
                if (weaponCache.weaponTemplates[i].weaponName == weaponName)
                {
                    switch (weaponType)
                    {
                        case WeaponType.Basic:
                            Weapon newNormalWeapon = new Weapon(this);
                            newNormalWeapon.setContent(weaponCache.weaponTemplates[i].textures, weaponCache.weaponTemplates[i].normalMaps, weaponCache.weaponTemplates[i].model, weaponCache.weaponTemplates[i].meshNames, weaponCache.weaponTemplates[i].animationNames, weaponCache.weaponTemplates[i].position, weaponCache.weaponTemplates[i].scale, weaponCache.weaponTemplates[i].rotation, weaponType, weaponName, weaponCache.weaponTemplates[i].collisionSphereRadius, weaponCache.weaponTemplates[i].weaponSoundID);
                            // Copies of the template values are made so that changes to one ship's
                            // weapon leave the templates alone.
                            newNormalWeapon.setStartingAttributes(weaponCache.weaponTemplates[i].position, 0, weaponCache.weaponTemplates[i].dropOffRate, weaponCache.weaponTemplates[i].damage, weaponCache.weaponTemplates[i].speed, weaponCache.weaponTemplates[i].rateOfFire, 0);
                            // Picking up a normal weapon cancels any bonus weapon currently
                            // fitted.
                            bonusShotActive = false;
                            normalShot = newNormalWeapon;
                            break;

                        case WeaponType.Bonus:
                            BonusWeapon newBonusWeapon = new BonusWeapon(this);
                            newBonusWeapon.setContent(weaponCache.weaponTemplates[i].textures, weaponCache.weaponTemplates[i].normalMaps, weaponCache.weaponTemplates[i].model, weaponCache.weaponTemplates[i].meshNames, weaponCache.weaponTemplates[i].animationNames, weaponCache.weaponTemplates[i].position, weaponCache.weaponTemplates[i].scale, weaponCache.weaponTemplates[i].rotation, weaponType, weaponName, weaponCache.weaponTemplates[i].collisionSphereRadius, weaponCache.weaponTemplates[i].weaponSoundID);
                            newBonusWeapon.setStartingAttributes(weaponCache.weaponTemplates[i].position, 0, weaponCache.weaponTemplates[i].dropOffRate, weaponCache.weaponTemplates[i].damage, weaponCache.weaponTemplates[i].speed, weaponCache.weaponTemplates[i].rateOfFire, 0);
                            // The duration is only counted down for bonus weapons; normal and
                            // special weapons ignore it.
                            newBonusWeapon.remainingDuration = duration;
                            bonusShot = newBonusWeapon;
                            bonusShotActive = true;
                            break;

                        case WeaponType.Special:
                            SpecialWeapon newSpecialWeapon = new SpecialWeapon(this);
                            newSpecialWeapon.setContent(weaponCache.weaponTemplates[i].textures, weaponCache.weaponTemplates[i].normalMaps, weaponCache.weaponTemplates[i].model, weaponCache.weaponTemplates[i].meshNames, weaponCache.weaponTemplates[i].animationNames, weaponCache.weaponTemplates[i].position, weaponCache.weaponTemplates[i].scale, weaponCache.weaponTemplates[i].rotation, weaponType, weaponName, weaponCache.weaponTemplates[i].collisionSphereRadius, weaponCache.weaponTemplates[i].weaponSoundID);
                            newSpecialWeapon.setStartingAttributes(weaponCache.weaponTemplates[i].position, 0, weaponCache.weaponTemplates[i].dropOffRate, weaponCache.weaponTemplates[i].damage, weaponCache.weaponTemplates[i].speed, weaponCache.weaponTemplates[i].rateOfFire, 0);
                            specialShot = newSpecialWeapon;
                            // A new special replaces the previous one and can be used again even
                            // if the last one was already spent.
                            specialShotAvailable = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the cannon orientation data passed from the ship object
        /// </summary>
        /// <param name="numberOfCannons">Number of cannons the ship has</param>
        /// <param name="cannonAngles">Array of each of the cannons angle difference from the ship's heading</param>
        /// <param name="cannonPositions">Array of each of the cannons positions relative to the ship's centre</param>
        public void addCannonData(int numberOfCannons, float[] cannonAngles, Vector3[] cannonPositions)
        {
            // cannonAngles and cannonPositions must each hold at least numberOfCannons items or
            // the loop throws.
            cannons = new cannonAngle[numberOfCannons];
            for (int i = 0; i < numberOfCannons; i++)
            {
                cannons[i] = new cannonAngle();
                cannons[i].angleFromShipHeading = cannonAngles[i];
                cannons[i].positionFromShipCentre = cannonPositions[i];
            }
        }

        /// <summary>
        /// Add a new bonus modifier
        /// </summary>
        /// <param name="rateOfFire"></param>
        /// <param name="dropOffRate"></param>
        /// <param name="damage"></param>
        /// <param name="speed"></param>
        /// <param name="duration"></param>
        public void addBonus(float rateOfFire, float dropOffRate, float damage, float speed, int duration)
        {
            // Bonuses stack: damage, speed and rate of fire add up, while only a quarter of the
            // new duration is added, for example 400 frames adds 100.
            if (bonusModifierActive)
            {
                weaponModifiers.damage += damage;
                weaponModifiers.dropOffRate += dropOffRate;

                for (int i = 0; i < weaponCache.weaponTemplates.Count; i++)
                {
                    if(weaponCache.weaponTemplates[i].weaponName == WeaponLabel.CannonBall)
                    {
                        // The combined drop-off bonus is capped at the cannon template's own
                        // drop-off rate; the cap only applies when bonuses stack.
                        if (weaponModifiers.dropOffRate > weaponCache.weaponTemplates[i].dropOffRate)
                        {
                            weaponModifiers.dropOffRate = weaponCache.weaponTemplates[i].dropOffRate;
                        }
                        break;
                    }
                }

                weaponModifiers.rateOfFire += rateOfFire;
                weaponModifiers.speed += speed;
                weaponModifiers.remainingDuration += (int)(0.25 * duration);
            }
            else
            {
                // The first bonus replaces the modifier fully, so whatever was left from
                // clearBonus is not added on.
                weaponModifiers = new bonusModifier();
                weaponModifiers.damage = damage;
                weaponModifiers.dropOffRate = dropOffRate;
                weaponModifiers.rateOfFire = rateOfFire;
                weaponModifiers.remainingDuration = duration;
                weaponModifiers.speed = speed;

                bonusModifierActive = true;
            }
        }

        /// <summary>
        /// Update method that deals with removing spent bonuses, updating shot movement and removing destroyed shots.
        /// </summary>
        /// <param name="gameTimeIn">The current game time so movement can be calculated regardless of framerate</param>
        public void updateWeaponManager(GameTime gameTimeIn)
        {
            if (ready)
            {
                if (bonusModifierActive)
                {
                    // Counted in update calls, not seconds, so the length of a bonus depends on
                    // how often updates run.
                    weaponModifiers.remainingDuration--;
                    // Testing for exactly zero means a bonus that starts with a duration of 0 or
                    // less never runs out by this check.
                    if (weaponModifiers.remainingDuration == 0)
                    {
                        bonusModifierActive = false;
                    }
                }
                if (bonusShotActive)
                {
                    // The bonus weapon keeps updating on the frame it expires, so its fire
                    // counters still tick down on that frame.
                    bonusShot.decrementActiveDuration();
                    if (bonusShot.expired)
                    {
                        bonusShotActive = false;
                    }

                    bonusShot.updateWeapon(gameTimeIn);
                }

                // Updating the template weapon is what counts down its left and right fire
                // counters, which gate fireWeapons.
                normalShot.updateWeapon(gameTimeIn);

                // Shots are removed in place, so i is stepped back after RemoveAt to avoid
                // skipping the next shot.
                for (int i = 0; i < firedShots.Count; i++)
                {
                    //Update each weapon positions based on current game time
                    firedShots[i].updateWeapon(gameTimeIn);
                    //Make sure they are not out of bounds
                    firedShots[i].checkShotOutOfBounds(ref ship.currentScene.sceneData.centreOfScene, ref ship.currentScene.sceneData.playRadius);

                    // A shot is removed on the same frame it is marked for destruction, either by
                    // hitting something or by leaving the play area.
                    if (firedShots[i].destroy)
                    {
                        firedShots.RemoveAt(i);
                        i--;
                    }
                }
            }
            else
            {
                // Keeps trying until the weapon cache has loaded its content; until then no shots
                // are updated and normalShot stays null.
                if (weaponCache.contentLoaded)
                {
                    addNewWeapon(WeaponType.Basic, WeaponLabel.CannonBall, 0);
                    ready = true;
                }
            }
        }

        /// <summary>
        /// Draw method passes all the required information to the weapon object for drawing
        /// </summary>
        /// <param name="projectionMatrix">core projection matrix used for drawing from the camera perspective</param>
        /// <param name="viewMatrix">core view matrix used for drawing from the camera perspective</param>
        /// <param name="clipPlane">The clipping plane of the reflection currently being rendered (if reflections are being rendered)</param>
        /// <param name="useClipPlane">Whether or not to clip the object using the clipping plane</param>
        /// <param name="technique">String containing the name of the current technique to be used (as there shares an index across materials)</param>
        /// <param name="shadowMap">Texture containing the shadow map</param>
        /// <param name="cameraPosition">Position of the camera being used for rendering</param>
        /// <param name="effectIn">Reference to the core effect file</param>
        /// <param name="deviceIn">Reference to the core graphics device</param>
        public void drawWeapons(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            for (int i = 0; i < firedShots.Count; i++)
            {
                // Shots marked for destruction are skipped here as they may still be in the list
                // until the next update.
                if (!firedShots[i].destroy)
                {
                    firedShots[i].drawWeapon(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition, effectIn, deviceIn);
                }
            }
        }

        /// <summary>
        /// Fires the weapon if it is ready and makes sure to apply bonus weapons over the normal weapons.
        /// </summary>
        /// <param name="leftRightTriggersIn">Vector containing the 'weapon fired' values of the left and right triggers</param>
        public void fireWeapons(Vector2 leftRightTriggersIn)
        {
            // A special shot takes priority over bonus and normal fire and is used up on this call
            // whether or not a trigger was pulled.
            if (specialShotAvailable && specialShotArmed)
            {
                // Left shot fired
                if (leftRightTriggersIn.X > 0 && specialShot.leftFireCounter == 0)
                {
                    fireShot(true, true, false);
                    specialShotAvailable = false;
                    ship.fireingSpecialWeapon();
                }
                // Right shot fired
                if (specialShotAvailable && (leftRightTriggersIn.Y > 0 && specialShot.rightFireCounter == 0))
                {
                    fireShot(false, true, false);
                    ship.fireingSpecialWeapon();
                }

                // The armed state is always cleared here, so pressing the trigger with no counters
                // ready still uses up the special.
                specialShotAvailable = false;
                specialShotArmed = false;
            }
            else
            {
                // Check whether we're firing a bonus shot
                if (bonusShotActive)
                {
                    // Left shot fired
                    if (leftRightTriggersIn.X > 0 && bonusShot.leftFireCounter == 0)
                    {
                        fireShot(true, false, true);
                    }
                    // Right shot fired
                    if (leftRightTriggersIn.Y > 0 && bonusShot.rightFireCounter == 0)
                    {
                        fireShot(false, false, true);
                    }
                }
                else
                {
                    // Left shot fired
                    if (leftRightTriggersIn.X > 0 && normalShot.leftFireCounter == 0)
                    {
                        fireShot(true, false, false);
                    }
                    // Right shot fired
                    if (leftRightTriggersIn.Y > 0 && normalShot.rightFireCounter == 0)
                    {
                        fireShot(false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the details of firing and determining what cannons should be fired from the left or right.
        /// </summary>
        /// <param name="leftShot">Whether or not we're firing from the left (used in determining whether from left or right cannons)</param>
        /// <param name="isSpecial">True if we're firing a special weapon, otherwise false (necessary to avoid bonuses acting on specials)</param>
        /// <param name="isBonus">True if we're firing a bonus weapon, otherwise false (to apply modifiers)</param>
        private void fireShot(bool leftShot, bool isSpecial, bool isBonus)
        {
            // Each cannon is transformed even if it does not fire, because the transform is done
            // before the side check.
            float cannonAngle = 0;

            int i;
            Vector3 shotPosition = new Vector3(0, 0, 0);

            // Work out which cannons will fire each shot
            for (i = 0; i < cannons.Length; i++)
            {
                bool fireCannon = false;
                // Cannons with a negative angle from the heading are on the right and positive
                // ones are on the left; a cannon with an angle of exactly zero never fires.
                if (!leftShot)
                {
                    if (cannons[i].angleFromShipHeading < 0)
                    {
                        fireCannon = true;
                    }
                }
                else
                {
                    if (cannons[i].angleFromShipHeading > 0)
                    {
                        fireCannon = true;
                    }
                }
                
                // Calculate cannon angle in world space
                cannonAngle = ship.heading + cannons[i].angleFromShipHeading;
                // Wraps the angle back into the 0 to 2π range once; this is enough only when the
                // heading and offset each stay within one full turn.
                if (cannonAngle < 0)
                {
                    cannonAngle += (float)(2 * Math.PI);
                }
                if (cannonAngle > (2 * Math.PI))
                {
                    cannonAngle -= (float)(2 * Math.PI);
                }

                // translate local cannon position to world
                float zTranslate = (float)((cannons[i].positionFromShipCentre.X * Math.Cos(cannonAngle)) + (cannons[i].positionFromShipCentre.Z * Math.Cos(ship.heading)));
                // The sign is flipped so the world Z axis follows the heading convention used for
                // shots, as the Z component of the vector below.
                float xTranslate = (float)(-1 * ((cannons[i].positionFromShipCentre.X * Math.Sin(cannonAngle)) + (cannons[i].positionFromShipCentre.Z * Math.Sin(ship.heading))));

                // compute final shot position
                shotPosition = ship.position + (new Vector3(zTranslate, cannons[i].positionFromShipCentre.Y, xTranslate));

                if (fireCannon)
                {
                    if (isSpecial)
                    {
                        // Spawn new special weapon depending on the type

                        // Mine
                        if (specialShot.weaponName == WeaponLabel.Mine)
                        {
                            // Calculate mine position to be behind the ship and float on the water
                            zTranslate = 7 * (float)(Math.Cos(ship.heading + Math.PI));
                            xTranslate = -1 * (7 * (float)(Math.Sin(ship.heading + Math.PI)));

                            // compute final shot position
                            shotPosition = ship.position + (new Vector3(zTranslate, cannons[i].positionFromShipCentre.Y, xTranslate));

                            Mine newMine = new Mine(this);
                            newMine.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            // Mines start at height -1 regardless of the cannon's height, so they
                            // sit in the water.
                            newMine.setStartingAttributes(new Vector3(shotPosition.X, -1.0f, shotPosition.Z), cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            newMine.setFired();
                            firedShots.Add(newMine);
                        }

                        // Ninja
                        if (specialShot.weaponName == WeaponLabel.Ninja)
                        {
                            Ninja newNinja = new Ninja(this);
                            newNinja.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            newNinja.setStartingAttributes(shotPosition, cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            newNinja.setFired();
                            firedShots.Add(newNinja);
                        }

                        // Rum Mine
                        if (specialShot.weaponName == WeaponLabel.RumMine)
                        {
                            // Calculate mine position to be behind the ship and float on the water
                            zTranslate = 7 * (float)(Math.Cos(ship.heading + Math.PI));
                            xTranslate = -1 * (7 * (float)(Math.Sin(ship.heading + Math.PI)));

                            // compute final shot position
                            shotPosition = ship.position + (new Vector3(zTranslate, cannons[i].positionFromShipCentre.Y, xTranslate));

                            RumMine newRumMine = new RumMine(this);
                            newRumMine.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            newRumMine.setStartingAttributes(new Vector3(shotPosition.X, -1.0f, shotPosition.Z), cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            newRumMine.setFired();
                            firedShots.Add(newRumMine);
                        }

                        // Shark
                        if (specialShot.weaponName == WeaponLabel.Shark)
                        {
                            Shark newShark = new Shark(this);
                            newShark.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            newShark.setStartingAttributes(shotPosition, cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            // Animated specials need their animations set up before they are
                            // fired.
                            newShark.setupAnimations();
                            newShark.setFired();
                            firedShots.Add(newShark);
                        }

                        // Squid
                        if (specialShot.weaponName == WeaponLabel.Squid)
                        {
                            Squid newSquid = new Squid(this);
                            newSquid.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            newSquid.setStartingAttributes(shotPosition, cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            newSquid.setupAnimations();
                            newSquid.setFired();
                            firedShots.Add(newSquid);
                        }

                        // Torpedo
                        if (specialShot.weaponName == WeaponLabel.Torpedo)
                        {
                            Torpedo newTorpedo = new Torpedo(this);
                            newTorpedo.setContent(specialShot.textures, specialShot.normalMaps, specialShot.model, specialShot.meshNames, specialShot.animationNames, specialShot.position, specialShot.scale, specialShot.rotation, specialShot.weaponType, specialShot.weaponName, specialShot.sphereRadius, specialShot.soundName);
                            newTorpedo.setStartingAttributes(shotPosition, cannonAngle, specialShot.dropOffRate, specialShot.damage, specialShot.speed, specialShot.rateOfFire, cannonElevation);
                            newTorpedo.setFired();
                            firedShots.Add(newTorpedo);
                        }


                        // Setup fire counters
                        if (leftShot)
                        {
                            normalShot.leftFireCounter = (int)(60 / normalShot.rateOfFire);
                        }
                        else
                        {
                            normalShot.rightFireCounter = (int)(60 / normalShot.rateOfFire);
                        }

                        if (bonusShotActive)
                        {
                            if (leftShot)
                            {
                                bonusShot.leftFireCounter = (int)(60 / bonusShot.rateOfFire);
                            }
                            else
                            {
                                bonusShot.rightFireCounter = (int)(60 / bonusShot.rateOfFire);
                            }
                        }
                    }
                    else if (isBonus)
                    {
                        // Spawn a bonus weapon

                        // Chain shot
                        if (this.bonusShot.weaponName == WeaponLabel.ChainShot)
                        {
                            ChainShot newChainShot = new ChainShot(this);
                            newChainShot.setContent(bonusShot.textures, bonusShot.normalMaps, bonusShot.model, bonusShot.meshNames, bonusShot.animationNames, bonusShot.position, bonusShot.scale, bonusShot.rotation, bonusShot.weaponType, bonusShot.weaponName, bonusShot.sphereRadius, bonusShot.soundName);

                            float fireRate;

                            if (bonusModifierActive)
                            {
                                // Damage from a modifier multiplies and then truncates, while
                                // speed and drop-off add; a modifier damage of 0 would give a shot
                                // with no damage.
                                newChainShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate + weaponModifiers.dropOffRate, (int)(bonusShot.damage * weaponModifiers.damage), bonusShot.speed + weaponModifiers.speed, bonusShot.rateOfFire, cannonElevation);
                                // The rate of fire increase only changes the delay between shots
                                // and is not passed to the shot itself.
                                fireRate = bonusShot.rateOfFire + weaponModifiers.rateOfFire;
                            }
                            else
                            {
                                newChainShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate, bonusShot.damage, bonusShot.speed, bonusShot.rateOfFire, cannonElevation);
                                fireRate = bonusShot.rateOfFire;
                            }
                            newChainShot.setFired();
                            firedShots.Add(newChainShot);
                            if (leftShot)
                            {
                                // With 60 update calls per second this is the delay in frames, for
                                // example a rate of 2 gives 30; a rate of 0 or less gives a divide
                                // by zero or a negative counter.
                                bonusShot.leftFireCounter = (int)(60 / fireRate);
                            }
                            else
                            {
                                bonusShot.rightFireCounter = (int)(60 / fireRate);
                            }
                        }

                        // Grape shot
                        if (this.bonusShot.weaponName == WeaponLabel.GrapeShot)
                        {
                            // Grape shot takes the shared random generator so that its spread can
                            // vary from shot to shot.
                            GrapeShot newGrapeShot = new GrapeShot(this, rNG);
                            newGrapeShot.setContent(bonusShot.textures, bonusShot.normalMaps, bonusShot.model, bonusShot.meshNames, bonusShot.animationNames, bonusShot.position, bonusShot.scale, bonusShot.rotation, bonusShot.weaponType, bonusShot.weaponName, bonusShot.sphereRadius, bonusShot.soundName);

                            float fireRate;

                            if (bonusModifierActive)
                            {
                                newGrapeShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate + weaponModifiers.dropOffRate, (int)(bonusShot.damage * weaponModifiers.damage), bonusShot.speed + weaponModifiers.speed, bonusShot.rateOfFire, cannonElevation);
                                fireRate = bonusShot.rateOfFire + weaponModifiers.rateOfFire;
                            }
                            else
                            {
                                newGrapeShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate, bonusShot.damage, bonusShot.speed, bonusShot.rateOfFire, cannonElevation);
                                fireRate = bonusShot.rateOfFire;
                            }
                            newGrapeShot.setFired();
                            firedShots.Add(newGrapeShot);
                            if (leftShot)
                            {
                                bonusShot.leftFireCounter = (int)(60 / fireRate);
                            }
                            else
                            {
                                bonusShot.rightFireCounter = (int)(60 / fireRate);
                            }
                            // Grape shot and explosive shot reset firedLifetime on the template
                            // weapon, but chain shot does not.
                            bonusShot.firedLifetime = 0;
                        }

                        // Explosive shot
                        if (this.bonusShot.weaponName == WeaponLabel.ExplosiveShot)
                        {
                            ExplosiveShot newExplosiveShot = new ExplosiveShot(this);
                            newExplosiveShot.setContent(bonusShot.textures, bonusShot.normalMaps, bonusShot.model, bonusShot.meshNames, bonusShot.animationNames, bonusShot.position, bonusShot.scale, bonusShot.rotation, bonusShot.weaponType, bonusShot.weaponName, bonusShot.sphereRadius, bonusShot.soundName);

                            float fireRate;

                            if (bonusModifierActive)
                            {
                                newExplosiveShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate + weaponModifiers.dropOffRate, (int)(bonusShot.damage * weaponModifiers.damage), bonusShot.speed + weaponModifiers.speed, bonusShot.rateOfFire, cannonElevation);
                                fireRate = bonusShot.rateOfFire + weaponModifiers.rateOfFire;
                            }
                            else
                            {
                                newExplosiveShot.setStartingAttributes(shotPosition, cannonAngle, bonusShot.dropOffRate, bonusShot.damage, bonusShot.speed, bonusShot.rateOfFire, cannonElevation);
                                fireRate = bonusShot.rateOfFire;
                            }
                            newExplosiveShot.setFired();
                            firedShots.Add(newExplosiveShot);
                            if (leftShot)
                            {
                                bonusShot.leftFireCounter = (int)(60 / fireRate);
                            }
                            else
                            {
                                bonusShot.rightFireCounter = (int)(60 / fireRate);
                            }
                            bonusShot.firedLifetime = 0;
                        }
                    }
                    else
                    {
                        // Normal cannon fire uses the same modifier rules as the bonus weapons.
                        Cannon newCannon = new Cannon(this);
                        newCannon.setContent(normalShot.textures, normalShot.normalMaps, normalShot.model, normalShot.meshNames, normalShot.animationNames, normalShot.position, normalShot.scale, normalShot.rotation, normalShot.weaponType, normalShot.weaponName, normalShot.sphereRadius, normalShot.soundName);

                        float fireRate;

                        if (bonusModifierActive)
                        {
                            newCannon.setStartingAttributes(shotPosition, cannonAngle, normalShot.dropOffRate + weaponModifiers.dropOffRate, (int)(normalShot.damage * weaponModifiers.damage), normalShot.speed + weaponModifiers.speed, normalShot.rateOfFire, cannonElevation);
                            fireRate = normalShot.rateOfFire + weaponModifiers.rateOfFire;
                        }
                        else
                        {
                            newCannon.setStartingAttributes(shotPosition, cannonAngle, normalShot.dropOffRate, normalShot.damage, normalShot.speed, normalShot.rateOfFire, cannonElevation);
                            fireRate = normalShot.rateOfFire;
                        }
                        newCannon.setFired();
                        firedShots.Add(newCannon);

                        if (leftShot)
                        {
                            normalShot.leftFireCounter = (int)(60 / fireRate);
                        }
                        else
                        {
                            normalShot.rightFireCounter = (int)(60 / fireRate);
                        }
                        normalShot.firedLifetime = 0;
                    }
                    // The sound comes from the last shot added, which is the one this cannon has
                    // just fired.
                    ship.soundManager.playSound(firedShots[firedShots.Count - 1].soundName);
                    ship.firedWeapon(leftShot);
                }
            }
        }

        /// <summary>
        /// Called when a weapon hits the surface of the water, this causes a surface interaction
        /// </summary>
        /// <param name="position">Where the weapon hit (and therefore where the impact should occur)</param>
        /// <param name="impactSize">Size of the impact (affects how big the splash and ripple is)</param>
        public void weaponHitSurface(Vector3 position, float impactSize)
        {
            // The 0.5 is a fixed value passed to every surface interaction the weapons cause.
            ship.surfaceManager.addSurfaceInteraction(impactSize, position, 0.5f);
        }

        /// <summary>
        /// Called when raising the cannon heights
        /// </summary>
        public void raiseCannons()
        {
            // Elevation goes up in steps of 0.15 and is capped at 0.3, so there are three
            // settings: 0, 0.15 and 0.3.
            cannonElevation += 0.15f;
            if (cannonElevation > 0.3f)
            {
                cannonElevation = 0.3f;
            }
        }

        /// <summary>
        /// Called when lowering the cannon heights
        /// </summary>
        public void lowerCannons()
        {
            cannonElevation -= 0.15f;
            if (cannonElevation < 0f)
            {
                cannonElevation = 0f;
            }
        }

        /// <summary>
        /// Called whenever the right bumper is pressed to see if special weapon should be armed
        /// </summary>
        public void armSpecial()
        {
            // Arming does nothing if no special is held or one is already armed.
            if (specialShotAvailable && !specialShotArmed)
            {
                specialShotArmed = true;
            }
        }

        public void playWeaponHitWaterSound()
        {
            // The general sound list must contain at least three entries for these three sound
            // methods to work.
            ship.soundManager.playSound(weaponCache.generalSoundIDs[0]);
        }

        public void playWeaponHitCupSound()
        {
            ship.soundManager.playSound(weaponCache.generalSoundIDs[1]);
        }

        public void playLargeExplosionSound()
        {
            ship.soundManager.playSound(weaponCache.generalSoundIDs[2]);
        }

        /// <summary>
        /// Pass animated particle effect data to the scene's point sprite manager
        /// </summary>
        /// <param name="positionIn">Position of the effect</param>
        /// <param name="IDIn">ID of the effect to be used (i.e. which texture to display)</param>
        /// <param name="scaleIn">Scale of the effect</param>
        public void addAnimatedPointSpriteEffect(Vector3 positionIn, string IDIn, float scaleIn)
        {
            ship.effectsManager.addNewAnimatedPointSprite(positionIn, IDIn, scaleIn);
        }

        /// <summary>
        /// Called when the ship has been sunk, this clears out the fired shots and bonuses etc. so the cannon crew is a clean slate ready to colonise new lands
        /// </summary>
        public void resetWeaponManager()
        {
            // Marking the bonus weapon as expired as well as clearing the flag keeps it from being
            // used until a new bonus weapon is added.
            bonusModifierActive = false;
            bonusShotActive = false;
            if (bonusShot != null)
            {
                bonusShot.expired = true;
            }
            specialShotAvailable = false;
            specialShotArmed = false;
            // The stat modifier is switched off here but its values are kept until clearBonus
            // resets them.
            cannonElevation = 0;

            // Clear fired weapons
            firedShots.Clear();
        }

        /// <summary>
        /// Call to clear all the fired weapons in the water. 
        /// </summary>
        public void clearFiredShots()
        {
            // Clear fired weapons
            firedShots.Clear();
        }

        /// <summary>
        /// Called when a player is spawned to clear bonus settings
        /// </summary>
        public void clearBonus()
        {
            // A new zeroed struct is made so nothing from an earlier bonus remains when the next
            // bonus starts.
            bonusModifierActive = false;
            weaponModifiers = new bonusModifier();
            weaponModifiers.damage = 0;
            weaponModifiers.dropOffRate = 0;
            weaponModifiers.rateOfFire = 0;
            weaponModifiers.remainingDuration = 0;
            weaponModifiers.speed = 0;
        }
    }

    // a cannon's angle from the ship's heading and its position from the ship's centre
    public struct cannonAngle
    {
        public float angleFromShipHeading;
        public Vector3 positionFromShipCentre;
    }

    // the weapon bonus multipliers and additions in force, and how long they last
    public struct bonusModifier
    {
        public float damage;
        public float dropOffRate;
        public float rateOfFire;
        public float speed;
        public int remainingDuration;
    }
}
