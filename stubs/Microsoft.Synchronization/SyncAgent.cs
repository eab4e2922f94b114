// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
using System;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Holds the two providers of a synchronization; disposing it disposes those that are
    /// disposable.
    /// </summary>
    public class SyncAgent : IDisposable
    {
        public KnowledgeSyncProvider LocalProvider { get; set; }

        public KnowledgeSyncProvider RemoteProvider { get; set; }

        public void Dispose()
        {
            var local = LocalProvider as IDisposable;
            if (local != null)
            {
                local.Dispose();
            }

            var remote = RemoteProvider as IDisposable;
            if (remote != null)
            {
                remote.Dispose();
            }

            LocalProvider = null;
            RemoteProvider = null;
        }
    }
}
