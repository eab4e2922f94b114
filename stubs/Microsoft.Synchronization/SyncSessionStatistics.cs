// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Statistics of a sync session, passed through the service's ApplyChanges. Nothing in this
    /// project reads them, so the carrier holds no values.
    /// </summary>
    [DataContract]
    public class SyncSessionStatistics
    {
    }
}
