// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
namespace Microsoft.Synchronization
{
    /// <summary>
    /// The changes applied by one synchronization, per direction.
    /// </summary>
    public class SyncOperationStatistics
    {
        public int DownloadChangesApplied { get; internal set; }

        public int UploadChangesApplied { get; internal set; }
    }
}
