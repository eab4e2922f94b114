// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses: a serializable data contract that the sync service sends over WCF.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// The progress of applying changes to a sync scope (a set of tables).
    /// </summary>
    [DataContract]
    public class DbSyncScopeProgress
    {
        public DbSyncScopeProgress()
        {
            Changes = new DataSet();
            TablesProgress = new List<DbSyncTableProgress>();
        }

        /// <summary>
        /// The rows applied, one table per changed table.
        /// </summary>
        [DataMember]
        public DataSet Changes { get; set; }

        /// <summary>
        /// The counts applied per table.
        /// </summary>
        [DataMember]
        public List<DbSyncTableProgress> TablesProgress { get; set; }

        /// <summary>
        /// The inserts, updates and deletes applied over all tables.
        /// </summary>
        public int TotalChangesApplied
        {
            get { return TablesProgress == null ? 0 : TablesProgress.Sum(table => table.Inserts + table.Updates + table.Deletes); }
        }
    }
}
