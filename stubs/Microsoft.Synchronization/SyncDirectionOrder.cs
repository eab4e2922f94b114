// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
namespace Microsoft.Synchronization
{
    /// <summary>
    /// Which way changes flow between the local and the remote provider.
    /// </summary>
    public enum SyncDirectionOrder
    {
        /// <summary>From the remote provider to the local one.</summary>
        Download
    }
}
