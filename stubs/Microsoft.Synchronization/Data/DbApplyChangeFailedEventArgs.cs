// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses.
using System;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// Raised for a change that clashed; the handler chooses the Action (Continue unless set).
    /// </summary>
    public class DbApplyChangeFailedEventArgs : EventArgs
    {
        public DbApplyChangeFailedEventArgs(DbSyncConflict conflict)
        {
            Conflict = conflict;
            Action = ApplyAction.Continue;
        }

        public DbSyncConflict Conflict { get; private set; }

        public ApplyAction Action { get; set; }
    }
}
