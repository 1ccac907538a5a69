/*
 * Loads content batches on a background thread and hands the results to the game thread. loadData
 * wraps the asset names in a request, puts it in one of two queues and starts the worker if none
 * is running. The worker loads every request in its current queue and publishes each result to
 * loadedItems. It then clears that queue and either switches to the other queue or stops.
 * updateLoader runs on the caller's side. It ages each published result until its counter reaches
 * 3 and removes results whose consumer has set dataRetrieved. A consumer finds its result by
 * identifier and waits for counter 3. Every access to the shared state locks loadedItems.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterOfTheSevenTeas
{
    public class Loader
    {
        /// <summary>
        /// Published results, and also the lock object that guards the queues, useA and
        /// threadActive.
        /// </summary>
        public List<loadedData> loadedItems;

        /// <summary>
        /// Two queues let new requests go to the queue the worker is not reading while it loads.
        /// </summary>
        List<loadRequest> itemsToLoadA;
        List<loadRequest> itemsToLoadB;

        /// <summary>
        /// Which queue the worker reads. It starts false, so the first request goes to queue B and
        /// the worker starts on B.
        /// </summary>
        Boolean useA;

        Thread thread;

        /// <summary>
        /// True from the moment a worker is started until it finds both queues empty at the end of
        /// a pass.
        /// </summary>
        public bool threadActive;

        public Loader()
        {
            itemsToLoadA = new List<loadRequest>();
            itemsToLoadB = new List<loadRequest>();
            loadedItems = new List<loadedData>();
        }

        /// <summary>
        /// Each request becomes one published result with the same identifier. Textures, normal
        /// maps and extra textures are lists of groups, and their grouping is kept in the result.
        /// Every list must be non-null, because the worker reads each one's Count.
        /// </summary>
        public void loadData(List<List<String>> requestedTextureNames, List<List<String>> requestedNormalMapNames, List<String> requestedModelNames, List<String> requestedSoundEffectNames, List<String> requestedSongNames, String identifierIn, ContentManager contentIn, List<List<String>> requestedExtraTexturesIn)
        {
            loadRequest newLoadRequest = new loadRequest();

            newLoadRequest.dataReady = false;
            newLoadRequest.identifier = identifierIn;
            newLoadRequest.requestedModels = requestedModelNames;
            newLoadRequest.requestedSongs = requestedSongNames;
            newLoadRequest.requestedSoundEffects = requestedSoundEffectNames;
            newLoadRequest.requestedTextures = requestedTextureNames;
            newLoadRequest.requestedNormalMaps = requestedNormalMapNames;
            newLoadRequest.requestedExtraTextures = requestedExtraTexturesIn;
            newLoadRequest.content = contentIn;

            // The queues, useA, threadActive and loadedItems are shared with the worker, which
            // switches queues or stops under the same lock.
            lock (loadedItems)
            {
                // While a worker runs, a request goes to the queue it is not reading. When no
                // worker runs, it goes to the queue the new worker will read. Example: useA true
                // and a worker running, so the request goes to B, which the worker picks up after
                // finishing A.
                if (useA == true && threadActive == false || useA == false && threadActive == true)
                {
                    itemsToLoadA.Add(newLoadRequest);
                }
                else if (useA == true && threadActive == true || useA == false && threadActive == false)
                {
                    itemsToLoadB.Add(newLoadRequest);
                }

                // Only one worker runs at a time; requests made while it runs are picked up by its
                // queue switch instead of a new thread.
                if (threadActive == false)
                {
                    threadActive = true;
                    thread = new Thread(new ThreadStart(threadedLoadContent));
                    thread.Start();
                }
            }
        }

        private void threadedLoadContent()
        {
            Thread thisThread = thread;
            // Pins this worker to the processor listed, through the platform's
            // SetProcessorAffinity call.
            thisThread.SetProcessorAffinity(new int[] { 4 });
            bool keepLooping = true;
            // Each pass handles one queue, and another pass runs only if the end-of-pass check
            // found requests in the other queue.
            while (keepLooping)
            {
                keepLooping = false;
                List<List<Texture2D>> loadedTextures = new List<List<Texture2D>>();
                List<Texture2D> texture2DTemp = new List<Texture2D>();

                List<List<Texture2D>> loadedNormalMaps = new List<List<Texture2D>>();
                List<Texture2D> normalMapTemp = new List<Texture2D>();

                List<List<Texture2D>> loadedExtraTextures = new List<List<Texture2D>>();
                List<Texture2D> loadedExtraTexturesTemp = new List<Texture2D>();

                List<Model> models = new List<Model>();
                List<SoundEffect> soundEffects = new List<SoundEffect>();
                List<Song> songs = new List<Song>();

                loadedData tempLoadedItem;



                if (useA)
                {
                    for (int i = 0; i < itemsToLoadA.Count; i++)
                    {
                        tempLoadedItem = new loadedData();
                        tempLoadedItem.dataRetrieved = false;
                        for (int j = 0; j < itemsToLoadA[i].requestedModels.Count; j++)
                        {
                            // An empty model name adds a null, so index j of the results still
                            // matches index j of the requested names.
                            if (itemsToLoadA[i].requestedModels[j] == "")
                            {
                                models.Add(null);
                            }
                            else
                            {
                                models.Add(itemsToLoadA[i].content.Load<Model>(itemsToLoadA[i].requestedModels[j]));
                            }
                        }
                        for (int j = 0; j < itemsToLoadA[i].requestedSongs.Count; j++)
                        {
                            songs.Add(itemsToLoadA[i].content.Load<Song>(itemsToLoadA[i].requestedSongs[j]));
                        }
                        for (int j = 0; j < itemsToLoadA[i].requestedSoundEffects.Count; j++)
                        {
                            soundEffects.Add(itemsToLoadA[i].content.Load<SoundEffect>(itemsToLoadA[i].requestedSoundEffects[j]));
                        }
                        // Each inner list of names becomes one inner list of textures, so
                        // results[j][k] matches request[j][k].
                        for (int j = 0; j < itemsToLoadA[i].requestedTextures.Count; j++)
                        {
                            texture2DTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadA[i].requestedTextures[j].Count; k++)
                            {
                                texture2DTemp.Add(itemsToLoadA[i].content.Load<Texture2D>(itemsToLoadA[i].requestedTextures[j][k]));
                            }
                            loadedTextures.Add(texture2DTemp);
                        }
                        for (int j = 0; j < itemsToLoadA[i].requestedNormalMaps.Count; j++)
                        {
                            normalMapTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadA[i].requestedNormalMaps[j].Count; k++)
                            {
                                normalMapTemp.Add(itemsToLoadA[i].content.Load<Texture2D>(itemsToLoadA[i].requestedNormalMaps[j][k]));
                            }
                            loadedNormalMaps.Add(normalMapTemp);
                        }
                        for (int j = 0; j < itemsToLoadA[i].requestedExtraTextures.Count; j++)
                        {
                            loadedExtraTexturesTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadA[i].requestedExtraTextures[j].Count; k++)
                            {
                                loadedExtraTexturesTemp.Add(itemsToLoadA[i].content.Load<Texture2D>(itemsToLoadA[i].requestedExtraTextures[j][k]));
                            }
                            loadedExtraTextures.Add(loadedExtraTexturesTemp);
                        }

                        tempLoadedItem.identifier = itemsToLoadA[i].identifier;
                        tempLoadedItem.loadedModels = models;
                        tempLoadedItem.loadedSongs = songs;
                        tempLoadedItem.loadedSoundEffects = soundEffects;
                        tempLoadedItem.loadedTextures = loadedTextures;
                        tempLoadedItem.loadedNormalMaps = loadedNormalMaps;
                        tempLoadedItem.loadedExtraTextures = loadedExtraTextures;
                        // Counter starts at 0; updateLoader raises it to 3 before consumers take
                        // the result.
                        tempLoadedItem.counter = 0;

                        lock (loadedItems)
                        {
                            loadedItems.Add(tempLoadedItem);
                        }

                        // New lists are made after publishing because the result holds references
                        // to the old ones. Reusing them would add the next request's assets to
                        // this result.
                        loadedTextures = new List<List<Texture2D>>();
                        texture2DTemp = new List<Texture2D>();

                        loadedNormalMaps = new List<List<Texture2D>>();
                        normalMapTemp = new List<Texture2D>();

                        loadedExtraTextures = new List<List<Texture2D>>();
                        loadedExtraTexturesTemp = new List<Texture2D>();

                        models = new List<Model>();
                        soundEffects = new List<SoundEffect>();
                        songs = new List<Song>();
                    }
                    // Cleared after the pass. The check below then decides whether to switch
                    // queues or stop, under the lock, so no request lands unseen in between.
                    lock (loadedItems)
                    {
                        itemsToLoadA.Clear();
                        if (itemsToLoadB.Count > 0)
                        {
                            keepLooping = true;
                            useA = false;
                        }
                        threadActive = keepLooping;
                    }
                }
                else
                {
                    // Mirrors the queue A pass above, reading queue B and switching back to A when
                    // A has requests.
                    for (int i = 0; i < itemsToLoadB.Count; i++)
                    {
                        tempLoadedItem = new loadedData();
                        tempLoadedItem.dataRetrieved = false;
                        for (int j = 0; j < itemsToLoadB[i].requestedModels.Count; j++)
                        {
                            if (itemsToLoadB[i].requestedModels[j] == "")
                            {
                                models.Add(null);
                            }
                            else
                            {
                                models.Add(itemsToLoadB[i].content.Load<Model>(itemsToLoadB[i].requestedModels[j]));
                            }
                        }
                        for (int j = 0; j < itemsToLoadB[i].requestedSongs.Count; j++)
                        {
                            songs.Add(itemsToLoadB[i].content.Load<Song>(itemsToLoadB[i].requestedSongs[j]));
                        }
                        for (int j = 0; j < itemsToLoadB[i].requestedSoundEffects.Count; j++)
                        {
                            soundEffects.Add(itemsToLoadB[i].content.Load<SoundEffect>(itemsToLoadB[i].requestedSoundEffects[j]));
                        }
                        for (int j = 0; j < itemsToLoadB[i].requestedTextures.Count; j++)
                        {
                            texture2DTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadB[i].requestedTextures[j].Count; k++)
                            {
                                texture2DTemp.Add(itemsToLoadB[i].content.Load<Texture2D>(itemsToLoadB[i].requestedTextures[j][k]));
                            }
                            loadedTextures.Add(texture2DTemp);
                        }
                        for (int j = 0; j < itemsToLoadB[i].requestedNormalMaps.Count; j++)
                        {
                            normalMapTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadB[i].requestedNormalMaps[j].Count; k++)
                            {
                                normalMapTemp.Add(itemsToLoadB[i].content.Load<Texture2D>(itemsToLoadB[i].requestedNormalMaps[j][k]));
                            }
                            loadedNormalMaps.Add(normalMapTemp);
                        }
                        for (int j = 0; j < itemsToLoadB[i].requestedExtraTextures.Count; j++)
                        {
                            loadedExtraTexturesTemp = new List<Texture2D>();
                            for (int k = 0; k < itemsToLoadB[i].requestedExtraTextures[j].Count; k++)
                            {
                                loadedExtraTexturesTemp.Add(itemsToLoadB[i].content.Load<Texture2D>(itemsToLoadB[i].requestedExtraTextures[j][k]));
                            }
                            loadedExtraTextures.Add(loadedExtraTexturesTemp);
                        }

                        tempLoadedItem.identifier = itemsToLoadB[i].identifier;
                        tempLoadedItem.loadedModels = models;
                        tempLoadedItem.loadedSongs = songs;
                        tempLoadedItem.loadedSoundEffects = soundEffects;
                        tempLoadedItem.loadedTextures = loadedTextures;
                        tempLoadedItem.loadedNormalMaps = loadedNormalMaps;
                        tempLoadedItem.loadedExtraTextures = loadedExtraTextures;
                        tempLoadedItem.counter = 0;

                        lock (loadedItems)
                        {
                            loadedItems.Add(tempLoadedItem);
                        }

                        loadedTextures = new List<List<Texture2D>>();
                        texture2DTemp = new List<Texture2D>();

                        loadedNormalMaps = new List<List<Texture2D>>();
                        normalMapTemp = new List<Texture2D>();

                        loadedExtraTextures = new List<List<Texture2D>>();
                        loadedExtraTexturesTemp = new List<Texture2D>();

                        models = new List<Model>();
                        soundEffects = new List<SoundEffect>();
                        songs = new List<Song>();
                    }
                    lock (loadedItems)
                    {
                        itemsToLoadB.Clear();
                        if (itemsToLoadA.Count > 0)
                        {
                            keepLooping = true;
                            useA = true;
                        }
                        // Cleared only as the other queue is seen empty at the end of a pass.
                        // Consumers check this flag before reading loadedItems.
                        threadActive = keepLooping;
                    }
                }
            }
        }

        /// <summary>
        /// Called on the consumer's side, once per update. Each call raises every unretrieved
        /// result's counter by one, up to 3. A result published before three calls reaches 3 on the
        /// third call and is then left at 3.
        /// </summary>
        public void updateLoader()
        {
            lock (loadedItems)
            {
                for (int i = 0; i < this.loadedItems.Count; i++)
                {
                    // A result is removed on the first call after its consumer sets dataRetrieved.
                    if (loadedItems[i].dataRetrieved == true)
                    {
                        this.loadedItems.RemoveAt(i);
                        // Stepping back re-checks the entry that moved into this index after the
                        // removal.
                        i--;
                    }
                    else
                    {
                        if (this.loadedItems[i].counter < 3)
                        {
                            // loadedData is a struct, so the list indexer returns a copy; it is
                            // changed and written back.
                            loadedData loadedDataTemp = loadedItems[i];
                            loadedDataTemp.counter++;
                            loadedItems[i] = loadedDataTemp;
                        }
                    }
                }
            }
        }
    }

    // one batch of asset names waiting for the loader thread
    internal struct loadRequest
    {
        /// <summary>
        /// Set false when the request is made.
        /// </summary>
        public bool dataReady;
        public string identifier;
        public List<string> requestedModels;
        public List<string> requestedSongs;
        public List<string> requestedSoundEffects;
        public List<List<string>> requestedTextures;
        public List<List<string>> requestedNormalMaps;
        public List<List<string>> requestedExtraTextures;
        /// <summary>
        /// Content manager that loads this request's assets, so they belong to the requester's
        /// manager.
        /// </summary>
        public ContentManager content;
    }

    // one finished batch, readable by its consumer once counter reaches 3
    public struct loadedData
    {
        public string identifier;
        /// <summary>
        /// Raised by updateLoader by one per call, capped at 3.
        /// </summary>
        public int counter;
        /// <summary>
        /// Set by the consumer through the same copy-and-write-back; updateLoader then removes the
        /// entry.
        /// </summary>
        public bool dataRetrieved;
        /// <summary>
        /// Parallel to the requested model names, with null where a name was empty.
        /// </summary>
        public List<Model> loadedModels;
        public List<Song> loadedSongs;
        public List<SoundEffect> loadedSoundEffects;
        public List<List<Texture2D>> loadedTextures;
        public List<List<Texture2D>> loadedNormalMaps;
        public List<List<Texture2D>> loadedExtraTextures;
    }
}
