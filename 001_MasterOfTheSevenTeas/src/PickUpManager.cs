using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Spawns random pickups into the current scene until the count reaches maxPickUps, then tracks
    /// them through a two-step removal: first deactivated, then dropped from the list.
    /// </summary>
    public class PickUpManager
    {
        /*
            * Class to manage pickups
            */

        //Collections
        List<pickUpAssets> pickUpTemplates; // List of templates 
        public List<PickUp> activePickUps; // List of Active Pickups
        public PickUpData pickupData; // XML read templates - use function to create template
        
        //Values
        public bool pickUpsActive;
        /// <summary>
        /// With 0, the count check never passes, so nothing is spawned.
        /// </summary>
        public int maxPickUps; // Make 0 if no pickups

        //Pickup chances
        private int healthOrLootChance = 100; // Chance to be Health or Loot
        private int healthChance = 100; // Chance it is Health, otherwise it's loot
        private int lootChance; // Chance it is loot, otherwise it is nothing. Only important if healthChance is < 100
        private int specialChance; // Chance it is a special pickup
        private int bonusChance; // Chance it is a bonus pickup
        private int shotChance; // Chance it is a shot pickup

        //Managers
        public CollisionManager collisionManager;
        public SoundManager soundManager;
        private Loader loader;

        //Content
        private ContentManager content;
        private Effect effect;
        private Scene currentScene;
        public bool contentLoaded;

        List<PickUpType> specialsAvailable; // List of specials available
        List<PickUpType> bonusAvailable; // List of available bonus to add
        List<PickUpType> shotsAvailable; // List of available shot pickups to add
        

        /*
         * 
         * Function: Constructor
         * 
         * Purpose: Create a new instance of a pickup manager
         * 
         */
        public PickUpManager(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory, CollisionManager collisionManagerIn, SoundManager soundManagerIn)
        {
            Initialize(loaderIn, effectIn, services, rootDirectory, collisionManagerIn, soundManagerIn);
        }

        /*
         * 
         * Function: Initialize
         * 
         * Purpose: Initialize the instance of the class
         * 
         */
        private void Initialize(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory, CollisionManager collisionManagerIn, SoundManager soundManagerIn)
        {
            //create content manager
            content = new ContentManager(services, rootDirectory);
            //create collections
            activePickUps = new List<PickUp>();
            pickUpTemplates = new List<pickUpAssets>();
            //set local members
            loader = loaderIn;
            effect = effectIn;
            collisionManager = collisionManagerIn;
            soundManager = soundManagerIn;
            //read xml file
            pickupData = content.Load<PickUpData>("./PickUps/pickUpXML");
            //create collections
            specialsAvailable = new List<PickUpType>();
            bonusAvailable = new List<PickUpType>();
            shotsAvailable = new List<PickUpType>();
        }

        /*
         * 
         * Function: setCurrentScene
         * 
         * Purpose: Set the current scene to stick pickups in
         * 
         */
        public void setCurrentScene(Scene currentSceneIn)
        {
            //set current scene
            currentScene = currentSceneIn;
        }

        /*
         * 
         * Function: setPickupsActive
         * 
         * Purpose: Set whether pickups are active
         * 
         */
        public void setPickupsActive(bool pickupsActiveIn)
        {
            pickUpsActive = pickupsActiveIn;
        }

        /*
         * 
         * Function: updatePickUpManager
         * 
         * Purpose: Update the pickup manager
         * 
         */
        public void updatePickUpManager(GameTime gameTime, System.Random rNG)
        {
            int randInt;

            //check to see if any pickups need to be created
            //is content loaded and are pickups active
            if (contentLoaded && pickUpsActive)
            {
                //are max pickups met
                if (activePickUps.Count < maxPickUps)
                {
                    //add a new pickup
                    //which one 
                    randInt = rNG.Next(0, 100);
                    // One roll of 0..99 is split into ranges in this order: special, shot, bonus,
                    // then health or cash. For example, special 10, shot 20 and bonus 5 give 0-9
                    // special, 10-29 shot, 30-34 bonus, and 35-99 health or cash. If the three sum
                    // past 100, the later bands shrink.
                    if (randInt < specialChance)
                    {
                        // rNG.Next(0, 0) returns 0, so an empty list with a non-zero chance throws
                        // on the index.
                        randInt = rNG.Next(0, specialsAvailable.Count);
                        addNewPickUp(specialsAvailable[randInt], rNG);
                    }
                    else if (randInt < shotChance + specialChance )
                    {
                        randInt = rNG.Next(0, shotsAvailable.Count);
                        addNewPickUp(shotsAvailable[randInt], rNG);
                    }
                    else if (randInt < bonusChance + shotChance + specialChance)
                    {
                        randInt = rNG.Next(0, bonusAvailable.Count);
                        addNewPickUp(bonusAvailable[randInt], rNG);
                    }
                    else
                    {
                        //check if loot or health
                        randInt = rNG.Next(0, 100);
                        if (randInt < healthChance)
                        {
                            addNewPickUp(PickUpType.Health, rNG);
                        }
                        else
                        {
                            addNewPickUp(PickUpType.Loot, rNG);
                        }
                    }
                }

                //update existing pickups
                for (int i = 0; i < activePickUps.Count; i++)
                {
                    // When pickUpsActive is false, this whole branch is skipped, so the test is
                    // always true here.
                    if (pickUpsActive)
                    {
                        activePickUps[i].updateFloatingObject(gameTime, rNG);
                    }

                    //check if destroy
                    if (activePickUps[i].destroy)
                    {
                        //check if it has already been destroyed
                        if (activePickUps[i].active)
                        {
                            //set pickup as inactive
                            activePickUps[i].setStatus(false, false, false);
                            activePickUps[i].active = false;
                            //remove from collision manager
                            collisionManager.removePickUp(activePickUps[i]);
                        }
                        else
                        {
                            //remove pickup from list
                            activePickUps.RemoveAt(i);
                            // Steps back so the element moved into slot i is not skipped.
                            i--;
                        }
                    }
                }
            }
            else if (!loader.threadActive)
            {
                //get data from loader
                for (int i = 0; i < loader.loadedItems.Count; i++)
                {
                    // Counter 3 is taken as the loaded state of the "pickUpAssets" batch. The
                    // items are used in the same order as pickupData.pickUpData.
                    if (loader.loadedItems[i].identifier == "pickUpAssets" && loader.loadedItems[i].counter == 3)
                    {
                        //this is the data
                        loadedData retrievedData;
                        List<Model> returnedModel = loader.loadedItems[i].loadedModels;
                        List<List<Texture2D>> returnedTextures = loader.loadedItems[i].loadedTextures;
                        List<List<Texture2D>> returnedNormalMaps = loader.loadedItems[i].loadedNormalMaps;
                        List<SoundEffect> returnedSounds = loader.loadedItems[i].loadedSoundEffects;

                        //template loop
                        for (int j = pickupData.pickUpData.Count - 1; j >= 0; j--)
                        {
                            //make a new template
                            pickUpAssets newTemplate = new pickUpAssets();
                            //assemble the stuff
                            newTemplate.model = returnedModel[j];
                            newTemplate.textures = returnedTextures[j];
                            newTemplate.normalMaps = returnedNormalMaps[j];
                            //have to assemble the rest here
                            newTemplate.animationNames = pickupData.pickUpData[j].animationNames;
                            newTemplate.meshNames = pickupData.pickUpData[j].meshNames;
                            newTemplate.pickUpSuperType = pickupData.pickUpData[j].pickUpSuperType;
                            newTemplate.pickUpType = pickupData.pickUpData[j].pickUpType;
                            newTemplate.rotation = pickupData.pickUpData[j].rotation;
                            newTemplate.scale = pickupData.pickUpData[j].scale;
                            newTemplate.value = pickupData.pickUpData[j].value;
                            newTemplate.duration = pickupData.pickUpData[j].duration;
                            newTemplate.collisionSphereRadius = pickupData.pickUpData[j].collisionSphereRadius;
                            newTemplate.floatHeight = pickupData.pickUpData[j].floatHeight;
                            newTemplate.soundID = pickupData.pickUpData[j].soundName;
                            //add it to the templates
                            pickUpTemplates.Add(newTemplate);
                            //add the sound to the sound manager
                            soundManager.addSound(returnedSounds[j], pickupData.pickUpData[j].soundName);
                            
                        }

                        //set the flag
                        retrievedData = loader.loadedItems[i];
                        retrievedData.dataRetrieved = true;
                        loader.loadedItems[i] = retrievedData;

                        //set the flag
                        contentLoaded = true;

                    }
                }
            }
        }

        /*
         * 
         * Function: setPickUpChances
         * 
         * Purpose: Set the chances for pickups
         * 
         */
        public void setPickUpChances(List<PickUpType> specialsUsed, List<PickUpType> bonusUsed, List<PickUpType> shotUsed, 
            int specialChanceIn, int bonusChanceIn, int shotChanceIn, int healthOrLootChanceIn, int healthChanceIn, int lootChanceIn)
        {
            //set the collections
            specialsAvailable = specialsUsed;
            bonusAvailable = bonusUsed;
            shotsAvailable = shotUsed;

            //set the chances
            specialChance = specialChanceIn;
            bonusChance = bonusChanceIn;
            shotChance = shotChanceIn;
            healthOrLootChance = healthOrLootChanceIn;
            healthChance = healthChanceIn;
            lootChance = lootChanceIn;
        }

        /*
         * 
         * Function: drawPickUps
         * 
         * Purpose: Draw the pickups in the active list
         * 
         */
        public void drawPickUps(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            //check if enabled
            if (pickUpsActive)
            {
                //loop through collection of active pickups and call individual drawing functions
                for (int i = 0; i < activePickUps.Count; i++)
                {
                    activePickUps[i].drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }
        }

        /*
         * 
         * Function: addNewPickUp
         * 
         * Purpose: Spawns a new pickup
         * 
         */
        private void addNewPickUp(PickUpType pickUpTypeIn, System.Random rNG)
        {
            //loop through templates to find correct type
            for (int i = 0; i < pickUpTemplates.Count; i++)
            {
                // A type with no template spawns nothing. The manager then tries again each update
                // while below maxPickUps.
                if (pickUpTemplates[i].pickUpType == pickUpTypeIn)
                {
                    //make a new pickup
                    PickUp newPickUp = new PickUp(currentScene.surfaceManager, this);

                    //give it a random rotation
                    Vector3 randomRotation = new Vector3(0, 0, 0);
                    if (pickUpTemplates[i].pickUpSuperType == PickUpSuperType.Shot || pickUpTemplates[i].pickUpSuperType == PickUpSuperType.Loot)
                    {
                        // Shot and loot pickups get a random yaw within about ±1.177 rad; all
                        // others get a full turn from 0 to 6.282 rad.
                        randomRotation.Y = rNG.Next(-1177, 1177) / 1000f;
                    }
                    else
                    {
                        randomRotation.Y = rNG.Next(0, 6283) / 1000f;
                    }

                    //fill content
                    newPickUp.setContent(pickUpTemplates[i].textures, pickUpTemplates[i].normalMaps,
                        pickUpTemplates[i].model, pickUpTemplates[i].meshNames, pickUpTemplates[i].scale,
                        pickUpTemplates[i].rotation + randomRotation, new Vector3(0, 0, 0), effect, pickUpTemplates[i].collisionSphereRadius);

                    //set current scene
                    newPickUp.setCurrentScene(currentScene);

                    //set custom stuff
                    newPickUp.setPickUpSpecificData(pickUpTemplates[i].animationNames, pickUpTemplates[i].pickUpType, pickUpTemplates[i].pickUpSuperType, 
                        pickUpTemplates[i].value, pickUpTemplates[i].duration, pickUpTemplates[i].soundID);

                    //set bob parameters
                    newPickUp.setBobParameters(pickUpTemplates[i].floatHeight, 0.2f, 0.5f, 2.0f);

                    //damageable - false, isPlayer - true - ensures hits count
                    newPickUp.setStatus(true, true, false);

                    //give it a random lifespan
                    newPickUp.lifespan = rNG.Next(900, 1800);

                    //give it a random start
                    float polarAngle = MathHelper.ToRadians(rNG.Next(0, 360));
                    // The truncated playRadius is an exclusive bound. A radius below 1 gives
                    // distance 0.
                    float polarDistance = rNG.Next(0, (int)currentScene.sceneData.playRadius);

                    //convert to rectangular co-ordinates
                    newPickUp.position = new Vector3((float)(polarDistance * Math.Cos(polarAngle)) + currentScene.sceneData.centreOfScene.X,
                        -50, (float)(polarDistance * Math.Sin(polarAngle)) + currentScene.sceneData.centreOfScene.Z);

                    newPickUp.active = true;

                    //add the pickup to the collision manager
                    collisionManager.addPickUp(newPickUp);

                    //add it into collection of active pickups
                    activePickUps.Add(newPickUp);
                }
            }
        }

        /*
         * 
         * Function: setMaxPickUps
         * 
         * Purpose: Set how many max pickups are allowed
         * 
         */
        public void setMaxPickUps(int maxPickUpsIn)
        {
            maxPickUps = maxPickUpsIn;
        }

        /*
         * 
         * Function: loadPickUpContent
         * 
         * Purpose: Loads content for the pickups
         * 
         */
        public void loadPickUpContent()
        {
            //local vars
            List<List<string>> rearrangedTextureNames = new List<List<string>>();
            List<List<string>> tempnormalMapNames = new List<List<string>>();
            List<string> rearrangedModelNames = new List<string>();
            List<string> rearrangedSongNames = new List<string>();
            List<string> rearrangedSoundEffeectNames = new List<string>();
            List<List<string>> tempExtraTextureNames = new List<List<string>>(); // Doesn't really get used since pick-ups have none

            for (int i = 0; i < pickupData.pickUpData.Count; i++)
            {
                rearrangedTextureNames.Add(pickupData.pickUpData[i].textureNames);
                tempnormalMapNames.Add(pickupData.pickUpData[i].normalMapNames);
                rearrangedModelNames.Add(pickupData.pickUpData[i].modelName);
                rearrangedSoundEffeectNames.Add(pickupData.pickUpData[i].soundName);
            }

            //send to loader - put in queue
            loader.loadData(rearrangedTextureNames, tempnormalMapNames, rearrangedModelNames,
                rearrangedSoundEffeectNames, rearrangedSongNames, "pickUpAssets", content, tempExtraTextureNames);
        }

        /*
         * 
         * Function: resetPickUpManager
         * 
         * Purpose: Reset this bitch
         * 
         */
        public void resetPickUpManager()
        {
            //loop through and destroy active pickups if any exist
            for (int i = 0; i < activePickUps.Count; i++)
            {
                // Removes every pickup from collisions, even ones already deactivated.
                collisionManager.removePickUp(activePickUps[i]);
            }

            //wipe out active pickups
            activePickUps.Clear();
        }

    }

    // a pick-up type's data with its loaded assets
    internal struct pickUpAssets
    {
        public Model model;
        public List<Texture2D> textures;
        public List<Texture2D> normalMaps;
        public List<string> animationNames;
        public List<string> meshNames;
        public PickUpSuperType pickUpSuperType;
        public PickUpType pickUpType;
        public Vector3 rotation;
        public Vector3 scale;
        public float value;
        public int duration;
        public float collisionSphereRadius;
        public float floatHeight;
        public string soundID;
    }
}
