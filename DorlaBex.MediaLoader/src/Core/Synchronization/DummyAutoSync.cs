using System;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Synchronization
{
    /// <summary>
    /// Asks for a synchronization at a fixed interval, so changes made on the server arrive
    /// without a local change to start a run. Disposing it stops the requests.
    /// </summary>
    internal sealed class DummyAutoSync : IDisposable
    {
        private static readonly TimeSpan Interval = TimeSpan.FromMinutes(1);

        private readonly ISyncRequest _syncRequest;
        private Timer _timer;

        public DummyAutoSync(ISyncRequest syncRequest)
        {
            if (syncRequest == null)
                throw new ArgumentNullException("syncRequest");

            _syncRequest = syncRequest;
            _timer = new Timer(RequestSync, null, Interval, Interval);
        }

        public void Dispose()
        {
            var timer = Interlocked.Exchange(ref _timer, null);
            if (timer != null)
            {
                timer.Dispose();
            }
        }

        private void RequestSync(object state)
        {
            _syncRequest.RequestSync();
        }
    }
}
