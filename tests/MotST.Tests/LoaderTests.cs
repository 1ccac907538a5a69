/*
 * Drives a Loader on its own: request fills only the models list, the identifier and the
 * ContentManager, and leaves every other list empty. waitForWorker polls threadActive every 10 ms
 * and fails after 10 seconds. The tests read loadedItems to check which batches came back, under
 * which identifiers, in what order, and when an entry is removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace MotST.Tests
{
    // How the loader hands finished batches on to the managers that asked for them.
    public class LoaderTests
    {
        // holds each model load until the test lets it go, so a request can be made mid-load
        class HeldContent : ContentManager
        {
            /// <summary>
            /// Starts unset, so every Load blocks until the test calls Set.
            /// </summary>
            public ManualResetEventSlim release = new ManualResetEventSlim(false);

            /// <summary>
            /// ContentManager needs a service provider, but no services are used because Load is
            /// overridden.
            /// </summary>
            public HeldContent() : base(new GameServiceContainer()) { }

            /// <summary>
            /// Returns default(T) once released; the test then checks only how many model entries
            /// came back, not their contents.
            /// </summary>
            public override T Load<T>(string assetName)
            {
                release.Wait();
                return default(T);
            }
        }

        static void request(Loader loader, string identifier, List<string> models, ContentManager content)
        {
            // Argument order matters: models go third and the identifier sixth.
            loader.loadData(new List<List<string>>(), new List<List<string>>(), models, new List<string>(), new List<string>(), identifier, content, new List<List<string>>());
        }

        static void waitForWorker(Loader loader)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (loader.threadActive)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 10, "the loader never finished");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ABatchComesBackUnderItsIdentifierIsReadableAfterThreeUpdatesAndIsDroppedOnceRetrieved()
        {
            Loader loader = new Loader();
            // No models and no ContentManager, so the worker has nothing to load.
            request(loader, "HUDAssets", new List<string>(), null);
            waitForWorker(loader);

            loadedData batch = Assert.Single(loader.loadedItems);
            Assert.Equal("HUDAssets", batch.identifier);
            Assert.Empty(batch.loadedModels);
            Assert.Empty(batch.loadedTextures);
            Assert.NotNull(batch.loadedSongs);

            // The counter tracks updateLoader calls but stops at 3: after calls 1, 2, 3 and 4 it
            // reads 1, 2, 3 and 3.
            for (int i = 1; i <= 4; i++)
            {
                loader.updateLoader();
                Assert.Equal(Math.Min(i, 3), loader.loadedItems[0].counter);
            }

            // what a consumer does once it has taken the lists
            loadedData taken = loader.loadedItems[0];
            taken.dataRetrieved = true;
            // The changed copy is written back into the list so that the stored entry carries
            // dataRetrieved; the next updateLoader then removes it.
            loader.loadedItems[0] = taken;
            loader.updateLoader();
            Assert.Empty(loader.loadedItems);
        }

        [Fact]
        public void ARequestMadeWhileTheWorkerRunsGoesInTheOtherQueueAndIsStillServed()
        {
            Loader loader = new Loader();
            HeldContent content = new HeldContent();
            request(loader, "ShipAssets", new List<string> { "Models/box" }, content);
            // The worker is still running, held inside Load.
            Assert.True(loader.threadActive);

            // This request arrives while the first one is still blocked.
            request(loader, "sceneAssets", new List<string>(), null);
            // Released only after the second request is in, so that request must still be served.
            content.release.Set();
            waitForWorker(loader);

            // Batches come back in the order they were requested, and the held batch keeps its one
            // model.
            Assert.Equal(new[] { "ShipAssets", "sceneAssets" }, loader.loadedItems.ConvertAll(item => item.identifier));
            Assert.Single(loader.loadedItems[0].loadedModels);
        }
    }
}
