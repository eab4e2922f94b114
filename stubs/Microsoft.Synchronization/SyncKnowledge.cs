// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// What a replica knows: every change up to its change counter.
    /// </summary>
    [DataContract]
    public class SyncKnowledge
    {
        /// <summary>
        /// The number of the last change the replica holds; 0 when it holds none.
        /// </summary>
        [DataMember]
        public long ChangeCounter { get; set; }
    }
}
