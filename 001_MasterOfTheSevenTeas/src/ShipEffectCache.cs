/*
 * Builds ready-to-use ship effect templates in two phases. The constructor reads the effect
 * description asset through the cache's own ContentManager. loadShipEffectContent collects each
 * effect's texture, normal map, model and sound names in description order and hands them to the
 * shared Loader under the identifier "shipEffectAssets". updateShipEffectCache is polled
 * repeatedly and acts only once the loader thread is idle and that identifier's item is present.
 * It then builds one ShipEffectContent per description entry, registers the sounds, marks the item
 * retrieved and gives every mesh part its own copy of the shared Effect. contentLoaded then stops
 * any further work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MotSTLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace MasterOfTheSevenTeas{
    public class ShipEffectCache
    {
        /// <summary>
        /// Description asset whose effectData index ties together every parallel list built and
        /// read below.
        /// </summary>
        private MotSTLibrary.ShipEffectCacheData shipEffectData;
        public List<ShipEffectContent> shipEffectTemplates;
        public ContentManager content;
        public SoundManager soundManager;
        public Loader loader;
        public Effect effect;
        public bool contentLoaded = false;

        public ShipEffectCache(Loader loaderIn, Effect effectIn,IServiceProvider services, string rootDirectory, SoundManager soundManagerIn)
        {
            Initialize(loaderIn,effectIn,services, rootDirectory,soundManagerIn);
        }

        private void Initialize(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory,SoundManager soundManagerIn)
        {
            //Set up content manager and cache templates for each particle effect type
            content = new ContentManager(services, rootDirectory);
            
            shipEffectTemplates = new List<ShipEffectContent>();

            loader = loaderIn;
            effect = effectIn;

            // Loaded straight away in the constructor, so the description must exist under
            // rootDirectory before the cache is created.
            shipEffectData = content.Load<ShipEffectCacheData>("./Ships/ShipEffects/shipEffectData");
            soundManager = soundManagerIn;
        }

        /// <summary>
        /// Load cache data into the loader class, this will then load the data in a seperate thread 
        /// and the update method will check for when its finished
        /// </summary>
        public void loadShipEffectContent()
        {
            int count;
            List<List<string>> textureNames = new List<List<string>>();
            List<List<string>> normalMapNames = new List<List<string>>();
            List<string> modelNames = new List<string>();
            // The two dummy lists stay empty: they fill loader parameters this cache has no
            // assets for, so the call matches the loader's signature.
            List<string> dummyStrings = new List<string>();
            List<string> soundNames = new List<string>();
            List<List<string>> dummyStringsI = new List<List<string>>();

            // Every list gets one entry per effect in the same order, so the loader's results can
            // be read back using the description's indices.
            for (count = 0; count < shipEffectData.effectData.Count; count++)
            {
                textureNames.Add(shipEffectData.effectData[count].textureNames);
                normalMapNames.Add(shipEffectData.effectData[count].normalMapNames);
                modelNames.Add(shipEffectData.effectData[count].modelName);
                soundNames.Add(shipEffectData.effectData[count].soundName);
            }

            // The identifier must match the one updateShipEffectCache searches for, or the loaded
            // assets are never collected.
            loader.loadData(textureNames, normalMapNames, modelNames, soundNames, dummyStrings, "shipEffectAssets", content,dummyStringsI);
        }

        /// <summary>
        /// Retrieves the shipEffects from the loader and puts in the cache once loaded
        /// </summary>
        public void updateShipEffectCache()
        {

            // Runs at most once: contentLoaded is set only after a matching item is processed, so
            // until then each call rechecks the idle loader's items.
            if (contentLoaded == false && loader.threadActive == false)
            {
                

                int count;
                for (int countI = 0; countI < loader.loadedItems.Count; countI++)
                {
                    if (loader.loadedItems[countI].identifier == "shipEffectAssets" &&
                        loader.loadedItems[countI].counter == 3)
                    {

                        // These lists are indexed with the description's indices below, so they
                        // must come back in the order and length they were requested.
                        List<Model> modelList = loader.loadedItems[countI].loadedModels;
                        List<List<Texture2D>> loadedTextures = loader.loadedItems[countI].loadedTextures;
                        List<List<Texture2D>> loadedNormalMaps = loader.loadedItems[countI].loadedNormalMaps;
                        List<SoundEffect> loadedSoundEffects = loader.loadedItems[countI].loadedSoundEffects;
                        //Go backwards through ship effect cache data and add corresponding loaded items to cache
                        for (count = shipEffectData.effectData.Count - 1; count >= 0; count--)
                        {
                            
                            // Each template takes its assets and its timing, value and offset
                            // numbers from the same description index; its position is left at the
                            // default.
                            ShipEffectContent temp = new ShipEffectContent();
                            temp.model = modelList[count];

                            temp.textures = loadedTextures[count];
                            temp.normalMaps = loadedNormalMaps[count];

                            temp.animationNames = shipEffectData.effectData[count].animationNames;
                            temp.meshNames = shipEffectData.effectData[count].meshNames;
                            temp.rotation = shipEffectData.effectData[count].rotation;
                            temp.scale = shipEffectData.effectData[count].scale;

                            temp.shipEffectType = shipEffectData.effectData[count].shipEffectType;
                            temp.shipEffectSoundID = shipEffectData.effectData[count].soundName;

                            temp.offsetPosition = shipEffectData.effectData[count].offsetPosition;

                            temp.value = shipEffectData.effectData[count].value;

                            temp.isRemovable = shipEffectData.effectData[count].isRemovable;
                            temp.interval = shipEffectData.effectData[count].interval;
                            temp.removeTarget = shipEffectData.effectData[count].removeTarget;
                            temp.duration = shipEffectData.effectData[count].duration;
                            
                            shipEffectTemplates.Add(temp);

                            // The sound is registered under the same name stored in the template's
                            // shipEffectSoundID, so the two can be matched later.
                            soundManager.addSound(loadedSoundEffects[count], shipEffectData.effectData[count].soundName);
                        }
                        //Tell loader that data has been taken from it
                        loadedData loadedDataTemp = loader.loadedItems[countI];
                        // The item is copied out, changed and written back into the list, which is
                        // what makes the change stick when loadedData is a value type.
                        loadedDataTemp.dataRetrieved = true;
                        loader.loadedItems[countI] = loadedDataTemp;

                        // Templates whose model is null are skipped.
                        for (int countII = 0; countII < shipEffectTemplates.Count; countII++)
                        {
                            if (shipEffectTemplates[countII].model != null)
                            {
                                foreach (ModelMesh mesh in shipEffectTemplates[countII].model.Meshes)
                                {
                                    foreach (ModelMeshPart part in mesh.MeshParts)
                                    {
                                        // A separate copy per mesh part means parameters set on
                                        // one part at draw time don't change the shared Effect or
                                        // other parts.
                                        part.Effect = effect.Clone();
                                    }
                                }
                            }
                        }

                        // Set only inside the matching branch, so if no qualifying item is found
                        // the cache keeps polling on later calls.
                        contentLoaded = true;
                    }
                }
            }
        }
    }

    // a ship effect's data with its loaded assets
    public struct ShipEffectContent
    {
        /// <summary>
        /// One per description entry, pairing the loaded assets with the numbers an effect needs
        /// for setContent and setStartingAttributes.
        /// </summary>
        public Model model;
        public List<Texture2D> textures;
        public List<Texture2D> normalMaps;
        public List<string> animationNames;
        public List<string> meshNames;
        public Vector3 scale;
        public Vector3 rotation;
        public shipEffect shipEffectType;
        public string shipEffectSoundID;
        public float value;
        public Vector3 offsetPosition;
        public int duration;
        public int interval;
        public bool isRemovable;
        public int removeTarget;
        /// <summary>
        /// The cache never fills this field, so it stays at its default value.
        /// </summary>
        public Vector3 position;
    }
}
