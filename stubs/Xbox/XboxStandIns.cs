// Stand-in for the Xbox 360 pieces of XNA that MonoGame does not ship. The game's files name
// the GamerServices, Net and Storage namespaces (and the GeometryChallenge namespace) in using
// lines only, so they exist here empty. Thread.SetProcessorAffinity pinned a thread to one of
// the Xbox 360's hardware threads; a desktop thread has no such pinning, so it does nothing.

namespace Microsoft.Xna.Framework.GamerServices { }

namespace Microsoft.Xna.Framework.Net { }

namespace Microsoft.Xna.Framework.Storage { }

namespace GeometryChallenge { }

namespace System.Threading
{
    public static class XboxThreadExtensions
    {
        // the Xbox 360 call; a desktop thread keeps running wherever the system puts it
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
