// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// One batch of changes sent from a source to a destination. The changes themselves travel
    /// beside it (for databases in a Data.DbSyncContext).
    /// </summary>
    [DataContract]
    public class ChangeBatch
    {
        /// <summary>
        /// The source's change counter up to which this batch carries changes; the destination
        /// knows this much once the batch is applied.
        /// </summary>
        [DataMember]
        public long ChangeCounter { get; set; }

        /// <summary>
        /// True when no more changes follow this batch.
        /// </summary>
        [DataMember]
        public bool IsLastBatch { get; set; }
    }
}
