// Stand-in for the service's server (DravoDexServer): this file is the WCF sync service
// (ISamVibeSyncService), serving each station's library rows from its own data by change counter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using DravoDex.DravoDexApi.SamVibeClientService;
using DravoDex.DravoDexApi.SamVibeSyncService;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;

namespace DravoDexServer
{
    /// <summary>
    /// The sync service. Knowledge is the station library's change counter: GetChanges sends the
    /// rows changed after the counter the client knows, as a DataSet with one table per changed
    /// table (parents first) whose row states say insert or update. As with the client
    /// service, calls act for the user who last signed in.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public sealed class SamVibeSyncService : ISamVibeSyncService
    {
        /// <summary>The most rows one batch carries.</summary>
        private const uint BatchSize = 1000;

        private readonly ServerData data;

        public SamVibeSyncService(ServerData data)
        {
            this.data = data;
        }

        public uint GetKnowledge(out SyncKnowledge knowledge, int stationId)
        {
            var library = LibraryOf(stationId);
            knowledge = new SyncKnowledge { ChangeCounter = library.ChangeCounter };
            return BatchSize;
        }

        public ChangeBatch GetChanges(out object changeData, int stationId, uint batchSize, SyncKnowledge destinationKnowledge)
        {
            var library = LibraryOf(stationId);
            var known = destinationKnowledge == null ? 0 : destinationKnowledge.ChangeCounter;
            var counter = library.ChangeCounter;
            var rows = library.ChangesSince(known, batchSize);
            var reached = rows.Count == 0 ? known : rows.Max(x => x.Changed);
            var isLast = library.ChangesSince(reached, 1).Count == 0;

            changeData = new DbSyncContext { DataSet = ToDataSet(rows, known) };
            Console.WriteLine("Sync of station {0}: {1} changes after {2}.", stationId, rows.Count, known);
            return new ChangeBatch { ChangeCounter = isLast ? Math.Max(counter, reached) : reached, IsLastBatch = isLast };
        }

        public void ApplyChanges(int stationId, ConflictResolutionPolicy resolutionPolicy, ChangeBatch sourceChanges, object changeData, ref SyncSessionStatistics sessionStatistics)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The rows as DataSet tables in the library's table order, keyed by primary key: a row
        /// the client has not had is Added, one it has had Modified.
        /// </summary>
        private static DataSet ToDataSet(IList<LibraryRow> rows, long known)
        {
            var dataSet = new DataSet("Changes");
            foreach (var tableRows in StationLibrary.Tables.Select(t => rows.Where(r => r.Table == t.Key).ToList()).Where(x => x.Count > 0))
            {
                var tableName = tableRows[0].Table;
                var table = dataSet.Tables.Add(tableName);
                foreach (var column in tableRows.SelectMany(r => r.Values.Keys).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    var sample = tableRows.Select(r => Value(r, column)).FirstOrDefault(v => v != null);
                    table.Columns.Add(column, sample == null ? typeof(string) : sample.GetType());
                }

                table.PrimaryKey = StationLibrary.KeyOf(tableName).Select(x => table.Columns[x]).ToArray();

                foreach (var source in tableRows)
                {
                    var row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                        row[column] = Value(source, column.ColumnName) ?? DBNull.Value;

                    table.Rows.Add(row);
                    if (source.Created <= known)
                    {
                        row.AcceptChanges();
                        row.SetModified();
                    }
                }
            }

            return dataSet;
        }

        private static object Value(LibraryRow row, string column)
        {
            object value;
            return row.Values.TryGetValue(column, out value) && value != DBNull.Value ? value : null;
        }

        /// <summary>
        /// The station's library, once the version and the signed-in user's access are checked.
        /// </summary>
        private StationLibrary LibraryOf(int stationId)
        {
            SamVibeClientService.CheckVersion(data);
            var user = data.SignedInUser;
            if (user == null)
                throw new FaultException<AuthenticationFault>(new AuthenticationFault(), new FaultReason("No user has signed in."));

            lock (data.SyncRoot)
            {
                var station = data.StationsOf(user).FirstOrDefault(x => x.Id == stationId);
                if (station == null)
                    throw new FaultException<AuthenticationFault>(new AuthenticationFault(),
                        new FaultReason(string.Format(CultureInfo.InvariantCulture, "User {0} may not sync station {1}.", user, stationId)));

                return station.Library;
            }
        }
    }
}
