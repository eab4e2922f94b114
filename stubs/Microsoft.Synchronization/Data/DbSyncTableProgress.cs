// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// The changes applied to one table.
    /// </summary>
    [DataContract]
    public class DbSyncTableProgress
    {
        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public int Inserts { get; set; }

        [DataMember]
        public int Updates { get; set; }

        [DataMember]
        public int Deletes { get; set; }
    }
}
