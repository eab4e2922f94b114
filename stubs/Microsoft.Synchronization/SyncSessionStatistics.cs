// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Statistics of a sync session, passed through the service's ApplyChanges: the destination
    /// adds the changes it applied and those it could not apply.
    /// </summary>
    [DataContract]
    public class SyncSessionStatistics
    {
        [DataMember]
        public int ChangesApplied { get; set; }

        [DataMember]
        public int ChangesFailed { get; set; }
    }
}
