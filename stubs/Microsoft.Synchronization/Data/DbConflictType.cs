// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses.
namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// How a change from the source clashes with the destination's row.
    /// </summary>
    public enum DbConflictType
    {
        /// <summary>Applying the change failed.</summary>
        ErrorsOccurred,

        LocalUpdateRemoteUpdate,

        LocalUpdateRemoteDelete,

        /// <summary>The row to update is not in the destination.</summary>
        LocalDeleteRemoteUpdate,

        /// <summary>The row inserted by the source is already in the destination.</summary>
        LocalInsertRemoteInsert,

        /// <summary>The row deleted by the source is not in the destination.</summary>
        LocalDeleteRemoteDelete,

        LocalCleanedupDeleteRemoteUpdate
    }
}
