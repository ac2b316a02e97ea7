using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

// The game keeps its state in statics and the engine stand-in runs one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class ThreadPoolSetup
    {
        /// <summary>
        /// Game time runs ahead of real time in the tests, so a request that waits half a second for
        /// the thread pool to grow (the tests block on tasks) outlasts the game's own time-outs.
        /// </summary>
        [ModuleInitializer]
        internal static void Init() => ThreadPool.SetMinThreads(64, 64);
    }
}
