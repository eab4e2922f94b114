// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data.SqlServerCe), with only
// the members this project uses. The local replica is the SQL Server Compact stand-in's database
// (SQLite underneath); its knowledge is kept in a scope_info table of its own.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Linq;

namespace Microsoft.Synchronization.Data.SqlServerCe
{
    /// <summary>
    /// The local side of a synchronization over one scope. It applies the rows of each batch to
    /// the tables of the same name, matching rows by primary key: added rows are inserted,
    /// modified rows updated and deleted rows deleted, in one transaction per batch. A row that
    /// clashes is handed to ApplyChangeFailed; ChangesApplied follows each applied batch. Local
    /// changes are not tracked: it is never a source.
    /// </summary>
    public class SqlCeSyncProvider : KnowledgeSyncProvider, IDisposable
    {
        private const string CreateScopeTable =
            "CREATE TABLE IF NOT EXISTS scope_info (scope_name TEXT NOT NULL PRIMARY KEY, scope_change_counter INTEGER NOT NULL)";

        private const string SelectCounter = "SELECT scope_change_counter FROM scope_info WHERE scope_name = @scope";

        private const string UpdateCounter = "UPDATE scope_info SET scope_change_counter = @counter WHERE scope_name = @scope";

        private const string InsertCounter = "INSERT INTO scope_info (scope_name, scope_change_counter) VALUES (@scope, @counter)";

        private readonly string scopeName;
        private SqlCeConnection connection;

        public SqlCeSyncProvider(string scopeName, SqlCeConnection connection)
        {
            if (scopeName == null)
                throw new ArgumentNullException("scopeName");
            if (connection == null)
                throw new ArgumentNullException("connection");

            this.scopeName = scopeName;
            this.connection = connection;
        }

        public event EventHandler<DbChangesAppliedEventArgs> ChangesApplied;

        public event EventHandler<DbApplyChangeFailedEventArgs> ApplyChangeFailed;

        public override void GetSyncBatchParameters(out uint batchSize, out SyncKnowledge knowledge)
        {
            batchSize = 0;
            knowledge = new SyncKnowledge { ChangeCounter = WithConnection(() => ReadCounter(null)) };
        }

        public override ChangeBatch GetChangeBatch(uint batchSize, SyncKnowledge destinationKnowledge, out object changeDataRetriever)
        {
            // This stub never hands out changes and always throws here, unlike Sync Framework's
            // SqlCeSyncProvider, which tracks local changes and can also act as the source of an
            // upload or two-way sync.
            throw new NotSupportedException();
        }

        public override void ProcessChangeBatch(ConflictResolutionPolicy resolutionPolicy, ChangeBatch sourceChanges, object changeDataRetriever, SyncSessionStatistics sessionStatistics)
        {
            if (sourceChanges == null)
                throw new ArgumentNullException("sourceChanges");

            var context = changeDataRetriever as DbSyncContext ?? new DbSyncContext();
            var tablesProgress = new List<DbSyncTableProgress>();
            var failed = 0;

            WithConnection(() =>
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // References are checked at commit, so the order of the tables in the batch
                    // does not matter.
                    Execute(transaction, "PRAGMA defer_foreign_keys = ON");

                    foreach (DataTable table in context.DataSet.Tables)
                    {
                        tablesProgress.Add(ApplyTable(transaction, table, ref failed));
                    }

                    WriteCounter(transaction, sourceChanges.ChangeCounter);
                    transaction.Commit();
                }

                return 0;
            });

            context.ScopeProgress = new DbSyncScopeProgress { Changes = context.DataSet, TablesProgress = tablesProgress };

            if (sessionStatistics != null)
            {
                sessionStatistics.ChangesApplied += context.ScopeProgress.TotalChangesApplied;
                sessionStatistics.ChangesFailed += failed;
            }

            var handler = ChangesApplied;
            if (handler != null)
            {
                handler(this, new DbChangesAppliedEventArgs(context));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The connection belongs to the caller, who closes it; the provider only lets go.
            if (disposing)
            {
                connection = null;
            }
        }

        private DbSyncTableProgress ApplyTable(DbTransaction transaction, DataTable table, ref int failed)
        {
            var progress = new DbSyncTableProgress { TableName = table.TableName };
            var keys = table.PrimaryKey.Length > 0 ? table.PrimaryKey : new[] { table.Columns[0] };

            foreach (DataRow row in table.Rows)
            {
                var state = row.RowState;
                var version = state == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                var exists = Exists(transaction, table, keys, row, version);

                DbConflictType? conflict = null;
                try
                {
                    switch (state)
                    {
                        case DataRowState.Added:
                            if (exists) conflict = DbConflictType.LocalInsertRemoteInsert;
                            else Insert(transaction, table, row);
                            break;

                        case DataRowState.Modified:
                            if (exists) Update(transaction, table, keys, row);
                            else conflict = DbConflictType.LocalDeleteRemoteUpdate;
                            break;

                        case DataRowState.Deleted:
                            if (exists) Delete(transaction, table, keys, row);
                            else conflict = DbConflictType.LocalDeleteRemoteDelete;
                            break;

                        default:
                            continue;
                    }
                }
                catch (DbException)
                {
                    conflict = DbConflictType.ErrorsOccurred;
                }

                if (conflict.HasValue && !Resolve(transaction, table, keys, row, conflict.Value))
                {
                    failed++;
                    continue;
                }

                switch (state)
                {
                    case DataRowState.Added: progress.Inserts++; break;
                    case DataRowState.Modified: progress.Updates++; break;
                    case DataRowState.Deleted: progress.Deletes++; break;
                }
            }

            return progress;
        }

        /// <summary>
        /// Asks the handler what to do; returns true when the change was written after all.
        /// </summary>
        private bool Resolve(DbTransaction transaction, DataTable table, DataColumn[] keys, DataRow row, DbConflictType conflictType)
        {
            var e = new DbApplyChangeFailedEventArgs(new DbSyncConflict(conflictType));
            var handler = ApplyChangeFailed;
            if (handler != null)
            {
                handler(this, e);
            }

            if (e.Action != ApplyAction.RetryWithForceWrite)
            {
                return false;
            }

            try
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    Delete(transaction, table, keys, row);
                }
                else if (Exists(transaction, table, keys, row, DataRowVersion.Current))
                {
                    Update(transaction, table, keys, row);
                }
                else
                {
                    Insert(transaction, table, row);
                }
            }
            catch (SqlCeException ex)
            {
                // The row's unique values are taken by another row; a later batch may free them.
                throw new DuplicateItemException(string.Format(CultureInfo.InvariantCulture, "A row of {0} could not be written: {1}", table.TableName, ex.Message), ex);
            }

            return true;
        }

        private bool Exists(DbTransaction transaction, DataTable table, DataColumn[] keys, DataRow row, DataRowVersion version)
        {
            using (var command = NewCommand(transaction))
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT COUNT(*) FROM {0} WHERE {1}",
                    Quote(table.TableName), KeyCondition(command, keys, row, version));
                return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) > 0;
            }
        }

        private void Insert(DbTransaction transaction, DataTable table, DataRow row)
        {
            using (var command = NewCommand(transaction))
            {
                var columns = table.Columns.Cast<DataColumn>().ToList();
                var names = columns.Select(c => Quote(c.ColumnName));
                var values = columns.Select((c, i) => AddParameter(command, "@v" + i, row[c, DataRowVersion.Current]));
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "INSERT INTO {0} ({1}) VALUES ({2})",
                    Quote(table.TableName), string.Join(", ", names), string.Join(", ", values.ToList()));
                command.ExecuteNonQuery();
            }
        }

        private void Update(DbTransaction transaction, DataTable table, DataColumn[] keys, DataRow row)
        {
            using (var command = NewCommand(transaction))
            {
                var columns = table.Columns.Cast<DataColumn>().Where(c => !keys.Contains(c)).ToList();
                if (columns.Count == 0)
                {
                    return;
                }

                var assignments = columns.Select((c, i) => Quote(c.ColumnName) + " = " + AddParameter(command, "@v" + i, row[c, DataRowVersion.Current])).ToList();
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "UPDATE {0} SET {1} WHERE {2}",
                    Quote(table.TableName), string.Join(", ", assignments), KeyCondition(command, keys, row, DataRowVersion.Current));
                command.ExecuteNonQuery();
            }
        }

        private void Delete(DbTransaction transaction, DataTable table, DataColumn[] keys, DataRow row)
        {
            using (var command = NewCommand(transaction))
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "DELETE FROM {0} WHERE {1}",
                    Quote(table.TableName), KeyCondition(command, keys, row, DataRowVersion.Original));
                command.ExecuteNonQuery();
            }
        }

        private static string KeyCondition(DbCommand command, DataColumn[] keys, DataRow row, DataRowVersion version)
        {
            return string.Join(" AND ", keys.Select((k, i) => Quote(k.ColumnName) + " = " + AddParameter(command, "@k" + i, row[k, version])).ToList());
        }

        private static string AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return name;
        }

        private static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        private DbCommand NewCommand(DbTransaction transaction)
        {
            var command = connection.CreateCommand();
            command.Transaction = transaction;
            return command;
        }

        private void Execute(DbTransaction transaction, string commandText)
        {
            using (var command = NewCommand(transaction))
            {
                command.CommandText = commandText;
                command.ExecuteNonQuery();
            }
        }

        private long ReadCounter(DbTransaction transaction)
        {
            // This stub creates its scope table on first use and reads 0 for a scope it has never
            // seen. Sync Framework's provider instead expects the scope to be provisioned
            // beforehand, and it keeps full knowledge rather than one counter per scope.
            Execute(transaction, CreateScopeTable);
            using (var command = NewCommand(transaction))
            {
                command.CommandText = SelectCounter;
                AddParameter(command, "@scope", scopeName);
                var value = command.ExecuteScalar();
                return value == null || value == DBNull.Value ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        private void WriteCounter(DbTransaction transaction, long counter)
        {
            Execute(transaction, CreateScopeTable);
            using (var command = NewCommand(transaction))
            {
                command.CommandText = UpdateCounter;
                AddParameter(command, "@counter", counter);
                AddParameter(command, "@scope", scopeName);
                if (command.ExecuteNonQuery() > 0)
                {
                    return;
                }
            }

            using (var command = NewCommand(transaction))
            {
                command.CommandText = InsertCounter;
                AddParameter(command, "@scope", scopeName);
                AddParameter(command, "@counter", counter);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Opens the connection for the work when it is closed, and closes it again afterwards.
        /// </summary>
        private T WithConnection<T>(Func<T> work)
        {
            if (connection == null)
                throw new ObjectDisposedException(GetType().Name);

            var opened = false;
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
                opened = true;
            }

            try
            {
                return work();
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }
    }
}
