// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses: a serializable data contract that the sync service sends over WCF.
using System.Data;
using System.Runtime.Serialization;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// The changes of one batch as database rows, and the progress of applying them.
    /// </summary>
    [DataContract]
    public class DbSyncContext
    {
        public DbSyncContext()
        {
            DataSet = new DataSet();
            ScopeProgress = new DbSyncScopeProgress();
        }

        /// <summary>
        /// One table per changed table: added, modified and deleted rows, keyed by primary key.
        /// The row states travel with the rows.
        /// </summary>
        [DataMember]
        public DataSet DataSet { get; set; }

        /// <summary>
        /// What has been applied of this batch, table by table.
        /// </summary>
        [DataMember]
        public DbSyncScopeProgress ScopeProgress { get; set; }
    }
}
