/*
 * Builds the game's weapon templates from a weapon definition file and a batch of assets loaded in
 * the background. The constructor reads the definitions through its own content manager.
 * loadWeaponContent then queues all weapon models, textures, normal maps and sounds on the shared
 * Loader as one batch named "weaponAssets". updateWeaponCache is polled after that. Once the
 * loader is idle and the batch has aged to counter 3, it turns each definition into a
 * WeaponContent and registers the sounds with the SoundManager. It then marks the batch retrieved
 * and gives every mesh part its own copy of the effect. It does this once, then sets
 * contentLoaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class WeaponCache
    {
        /// <summary>
        /// Definitions read at construction: one entry per weapon plus a list of general weapon
        /// sound names.
        /// </summary>
        WeaponCacheData weaponData;

        /// <summary>
        /// Filled once by updateWeaponCache, from the last definition to the first, so its order is
        /// the reverse of the definitions.
        /// </summary>
        public List<WeaponContent> weaponTemplates; 

        /// <summary>
        /// General sound names in the order the definitions list them.
        /// </summary>
        public List<String> generalSoundIDs;

        public ContentManager content;

        public SoundManager soundManager;

        public Loader loader;

        public Effect effect;

        public AIManager aIManager;

        public bool contentLoaded;

        public WeaponCache(Loader loaderIn, Effect effectIn, IServiceProvider services, String rootDirectory, SoundManager soundManagerIn)
        {
            this.Initialize(loaderIn, effectIn, services, rootDirectory, soundManagerIn);
        }

        private void Initialize(Loader loaderIn, Effect effectIn, IServiceProvider services, String rootDirectory, SoundManager soundManagerIn)
        {
            // A separate content manager, passed to the loader so that the weapon assets are
            // loaded into it.
            this.content = new ContentManager(services, rootDirectory);
            this.weaponTemplates = new List<WeaponContent>();
            this.generalSoundIDs = new List<String>();
            this.loader = loaderIn;
            this.effect = effectIn;
            // Loaded synchronously at construction, unlike the assets, which go through the loader
            // thread.
            this.weaponData = this.content.Load<WeaponCacheData>("./Weapons/weaponData");
            this.soundManager = soundManagerIn;
        }

        public void loadWeaponContent()
        {
            List<List<String>> animatedTexturesList = new List<List<String>>();
            List<List<String>> normalMapNamesList = new List<List<String>>();
            List<String> modelNames = new List<String>();
            List<String> soundEffectNames = new List<String>();
            List<String> songNames = new List<String>();

            // Per-weapon entries go first, at index i, so the loaded lists index by weapon.
            for (int i = 0; i < weaponData.weaponData.Count; i++)
            {
                animatedTexturesList.Add(this.weaponData.weaponData[i].textureNames);
                normalMapNamesList.Add(this.weaponData.weaponData[i].normalMapNames);
                modelNames.Add(this.weaponData.weaponData[i].modelName);
                soundEffectNames.Add(this.weaponData.weaponData[i].soundName);
            }
            // General sounds follow the per-weapon sounds, so they occupy the tail of the loaded
            // sound list.
            for (int i = 0; i < weaponData.generalWeaponSounds.Count; i++)
            {
                soundEffectNames.Add(weaponData.generalWeaponSounds[i]);
            }

            // Songs and extra textures are passed as empty lists, because the loader reads the
            // Count of each.
            List<List<String>> extraTextures = new List<List<string>>();

            loader.loadData(animatedTexturesList, normalMapNamesList, modelNames, soundEffectNames, songNames, "weaponAssets", this.content, extraTextures);
        }

        public void updateWeaponCache()
        {
            // Waiting for the loader to be idle means no worker is still running when the results
            // are read.
            if (!this.contentLoaded && !loader.threadActive)
            {
                for (int i = 0; i < this.loader.loadedItems.Count; i++)
                {
                    if (loader.loadedItems[i].identifier == "weaponAssets")
                    {
                        // The batch is used only once updateLoader has aged it to 3.
                        if (loader.loadedItems[i].counter == 3)
                        {
                            List<Model> models = this.loader.loadedItems[i].loadedModels;
                            List<List<Texture2D>> animatedTextures = this.loader.loadedItems[i].loadedTextures;
                            List<List<Texture2D>> normalMaps = this.loader.loadedItems[i].loadedNormalMaps;
                            List<SoundEffect> soundEffects = this.loader.loadedItems[i].loadedSoundEffects;

                            // General sounds are taken from the tail in reverse. With 3 weapons
                            // and 2 general sounds the list [w0,w1,w2,g0,g1] gives up g1 then g0,
                            // leaving one sound per weapon. Inserting at 0 keeps generalSoundIDs
                            // in the definition order.
                            for (int j = weaponData.generalWeaponSounds.Count - 1; j > -1; j--)
                            {
                                this.generalSoundIDs.Insert(0, weaponData.generalWeaponSounds[j]);
                                soundManager.addSound(soundEffects[soundEffects.Count - 1], weaponData.generalWeaponSounds[j]);
                                soundEffects.RemoveAt(soundEffects.Count - 1);
                            }

                            // Index j matches models, textures, normal maps and the remaining
                            // sounds, because the loader kept the request order.
                            for (int j = weaponData.weaponData.Count - 1; j > -1; j--)
                            {
                                WeaponContent weapon = new WeaponContent();
                                weapon.model = models[j];
                                weapon.textures = animatedTextures[j];
                                weapon.normalMaps = normalMaps[j];
                                weapon.animationNames = this.weaponData.weaponData[j].animationNames;
                                weapon.meshNames = this.weaponData.weaponData[j].meshNames;
                                weapon.rotation = this.weaponData.weaponData[j].rotation;
                                weapon.scale = this.weaponData.weaponData[j].scale;
                                weapon.weaponName = this.weaponData.weaponData[j].weaponName;
                                weapon.weaponType = this.weaponData.weaponData[j].weaponType;
                                weapon.damage = this.weaponData.weaponData[j].damage;
                                weapon.dropOffRate = this.weaponData.weaponData[j].dropOffRate;
                                weapon.rateOfFire = this.weaponData.weaponData[j].rateOfFire;
                                weapon.speed = this.weaponData.weaponData[j].speed;
                                weapon.collisionSphereRadius = this.weaponData.weaponData[j].collisionSphereRadius;
                                weapon.weaponSoundID = this.weaponData.weaponData[j].soundName;

                                weaponTemplates.Add(weapon);

                                soundManager.addSound(soundEffects[j], this.weaponData.weaponData[j].soundName);
                            }
                            // loadedData is a struct; the copy is changed and written back so that
                            // updateLoader removes the batch.
                            loadedData loadedDataTemp = loader.loadedItems[i];
                            loadedDataTemp.dataRetrieved = true;
                            loader.loadedItems[i] = loadedDataTemp;

                            for (int j = 0; j < weaponTemplates.Count; j++)
                            {
                                // A null model comes from an empty model name in the definitions
                                // and is skipped.
                                if (weaponTemplates[j].model != null)
                                {
                                    foreach (ModelMesh mesh in weaponTemplates[j].model.Meshes)
                                    {
                                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                                        {
                                            // Each mesh part gets its own effect instance, so
                                            // parameters set for one part do not carry over to
                                            // another.
                                            meshPart.Effect = effect.Clone();
                                        }
                                    }
                                }
                            }
                            
                            // Set last, so this whole block runs once.
                            this.contentLoaded = true;
                        }
                    }
                }
            }
        }

        public void setAIManager(AIManager aIManagerIn)
        {
            this.aIManager = aIManagerIn;
        }
    }

    // a weapon's data with its loaded assets
    public struct WeaponContent
    {
        public Model model;
        public List<Texture2D> textures;
        public List<Texture2D> normalMaps;
        public List<string> animationNames;
        public List<string> meshNames;
        public Vector3 rotation;
        public Vector3 scale;
        public WeaponLabel weaponName;
        public WeaponType weaponType;
        public int damage;
        public float dropOffRate;
        public float rateOfFire;
        public float speed;
        public float collisionSphereRadius;
        public string weaponSoundID;
        public Vector3 position;
    }
}
