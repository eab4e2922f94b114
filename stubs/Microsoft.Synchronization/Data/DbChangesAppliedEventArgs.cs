// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses.
using System;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// Raised once a batch has been applied: its rows and the counts applied per table.
    /// </summary>
    public class DbChangesAppliedEventArgs : EventArgs
    {
        public DbChangesAppliedEventArgs(DbSyncContext context)
        {
            Context = context;
        }

        public DbSyncContext Context { get; private set; }
    }
}
