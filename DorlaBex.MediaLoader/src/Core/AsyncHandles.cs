/*
 * Pairs a new cancellation source with a progress reporter bound to the given command manager, so
 * each asynchronous operation gets its own handles.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using System.Threading;

namespace DorlaBex.MediaLoader.Core
{
    internal class AsyncHandles : IAsyncHandles
    {
        public CancellationTokenSource TokenSource { get; private set; }

        public SimpleProgress Progress { get; private set; }

        internal AsyncHandles(IAsyncCommandManager asyncCommandManager)
        {
            TokenSource = new CancellationTokenSource();

            // Used to report progress information back to calling Thread;
            Progress = new SimpleProgress(asyncCommandManager);
        }
    }
}
