/*
 * Applies download-only synchronization from a remote sync service to one station's local SQL
 * Server Compact database. The base class drives each run through the overrides here.
 * CreateSyncServerProxy builds the remote proxy from the station id and credentials.
 * CreateSyncOrchestrator opens the local connection and wires the client provider's events. While
 * changes are applied, ApplyChangeFailed settles conflicts, and the ChangesApplied handler raises
 * a download event with per-table counts and records changed parent keys by table type. Dispose
 * stops synchronization and then releases the provider and connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServerCe;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using TableType = DorlaBex.MediaLoader.Core.Persistence.MediaLibraryTableType;
using DorlaBex.Callezo.Core;
using System.Data.SqlServerCe;

namespace DorlaBex.MediaLoader.Core.Synchronization
{
    public sealed class MediaLibrarySynchronizer
        : DatabaseSynchronizer<DownloadChangesAppliedEventArgs, UploadChangesAppliedEventArgs>, IMediaLibrarySynchronizer
    {
        /// <summary>
        /// Supplies the local database file whose full path feeds the connection-string lookup.
        /// </summary>
        private readonly IDravoDexPaths mediaLoaderPaths;
        /// <summary>
        /// Created in CreateSyncOrchestrator, together with sqlCeConnection, and held until Dispose
        /// releases them.
        /// </summary>
        private SqlCeSyncProvider clientSyncProvider;
        private SyncOrchestrator syncOrchestrator;
        private SyncAgent syncAgent;
        private SqlCeConnection sqlCeConnection;

        public MediaLibrarySynchronizer(
            IDravoDexPaths mediaLoaderPaths,
            IStation station,
            IAuthenticationCredentials credentials,
            MediaLoader.Core.Persistence.MessagePublisher messagePublisher,
            ICryptographyUtilities crypto)
            :base(messagePublisher, station.StationId, credentials.UserName, credentials.Password, crypto)
        {
            // The ?? chain means only the first null argument's exception is thrown.
            Exception error = ErrorGenerator.NullException(mediaLoaderPaths, "mediaLoaderPaths")
                ?? ErrorGenerator.NullException(station, "station");
            if (error != null)
            {
                throw error;
            }

            this.mediaLoaderPaths = mediaLoaderPaths;
        }

        protected override sealed KnowledgeSyncProvider CreateSyncServerProxy()
        {
            // The proxy authenticates with the station id, user name and password passed to the
            // base constructor.
            KnowledgeSyncProvider syncServerProxy = new SyncProxy(_stationId, _userName, _password);

            return syncServerProxy;
        }

        protected override sealed SyncOrchestrator CreateSyncOrchestrator(KnowledgeSyncProvider syncServerProxy)
        {
            // The scope name comes from the station id, so the local provider is bound to that
            // station's scope.
            string scopeName = global::MediaLoader.Model.SyncScope.GenerateScope(_stationId);

            // The connection string is read from the "connection.connection_string" property of
            // the configuration resolved for the local file, station and crypto utilities.
            sqlCeConnection
                = new SqlCeConnection(SqlCeDataAccess
                                    .ResolveConfiguration(null, mediaLoaderPaths.LocalDatabaseFile.FullName, _stationId, _crypto)
                                    .Properties["connection.connection_string"]);

            clientSyncProvider = new SqlCeSyncProvider(scopeName, sqlCeConnection);
            // Both handlers are attached before the orchestrator is returned, so they are in place
            // for the first run.
            clientSyncProvider.ChangesApplied += new EventHandler<DbChangesAppliedEventArgs>(ClientSyncProviderChangesAppliedEventHandler);
            clientSyncProvider.ApplyChangeFailed += new EventHandler<DbApplyChangeFailedEventArgs>(clientSyncProvider_ApplyChangeFailed);

            // With Download direction, remote changes are applied locally; this orchestrator sends
            // no local changes upward.
            syncOrchestrator = new SyncOrchestrator()
                               {
                                   RemoteProvider = syncServerProxy,
                                   LocalProvider = clientSyncProvider,
                                   Direction = SyncDirectionOrder.Download
                               };

            return syncOrchestrator;
        }

        /// <summary>
        /// Sets the conflict policy. Only conflicts involving a local delete are left unforced;
        /// every other type, including unlisted ones, is retried with force write so the remote
        /// version is applied.
        /// </summary>
        private void clientSyncProvider_ApplyChangeFailed(object sender, DbApplyChangeFailedEventArgs e)
        {
            switch (e.Conflict.Type)
            {
                case DbConflictType.LocalDeleteRemoteUpdate:
                case DbConflictType.LocalDeleteRemoteDelete:
                case DbConflictType.LocalCleanedupDeleteRemoteUpdate:

                    // Continue does not force the remote change in, so the local deletion stands.
                    e.Action = ApplyAction.Continue;
                    break;

                case DbConflictType.LocalInsertRemoteInsert:
                case DbConflictType.LocalUpdateRemoteDelete:

                    // Force write makes the remote insert or delete overwrite the local row.
                    e.Action = ApplyAction.RetryWithForceWrite;
                    break;

                case DbConflictType.LocalUpdateRemoteUpdate:

                    e.Action = ApplyAction.RetryWithForceWrite;
                    break;

                case DbConflictType.ErrorsOccurred:
                default:

                    e.Action = ApplyAction.RetryWithForceWrite;
                    break;
            }
        }

        protected override sealed UploadChangesAppliedEventArgs CreateUploadedEventArgs(SyncOperationStatistics statistics)
        {
            return new UploadChangesAppliedEventArgs(statistics);
        }

        /// <summary>
        /// Stops any running synchronization first, so nothing uses the provider or connection
        /// while they are released. Each field is nulled after release, so a second call does
        /// nothing.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                StopSynchronization();

                if (clientSyncProvider != null)
                {
                    clientSyncProvider.Dispose();
                    clientSyncProvider = null;
                }

                if (syncAgent != null)
                {
                    syncAgent.Dispose();
                    syncAgent = null;
                }

                if (sqlCeConnection != null)
                {
                    // The connection is closed before being disposed.
                    sqlCeConnection.Close();
                    sqlCeConnection.Dispose();
                    sqlCeConnection = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void ClientSyncProviderChangesAppliedEventHandler(object sender, DbChangesAppliedEventArgs e)
        {
            // Runs only when at least one change was applied in the scope.
            if (e.Context.ScopeProgress.TotalChangesApplied > 0)
            {
                // The DataTableCollection is copied into a List so LINQ Join can be used on it.
                List<DataTable> tables = new List<DataTable>(e.Context.ScopeProgress.Changes.Tables.Count);
				DataTable[] tempTables = new DataTable[e.Context.ScopeProgress.Changes.Tables.Count];
                e.Context.ScopeProgress.Changes.Tables.CopyTo(tempTables, 0);
				tables.AddRange(tempTables);

                // An inner join on table name pairs each changed table with its progress counts,
                // and tables without a progress entry are dropped. For example, a table with 2
                // deletes, 3 inserts and 0 updates yields DataTableChanges(table, 2, 3, 0).
                var joined = tables.Join(e.Context.ScopeProgress.TablesProgress,
                                         table => table.TableName,
                                         progressTable => progressTable.TableName,
                                         (table, progressTable) => new DataTableChanges(table,
                                                                                  progressTable.Deletes,
                                                                                  progressTable.Inserts,
                                                                                  progressTable.Updates));

                // ToList materializes the joined results before subscribers receive them.
                OnSynchronizeDownloadApplied(new DownloadChangesAppliedEventArgs(joined.ToList()));

                var tableType = new TableType();

                foreach (DataTable table in e.Context.DataSet.Tables)
                {
                    if (table.Rows.Count > 0)
                    {
                        TableType.TableTypeParentKey parentKey = new TableType.TableTypeParentKey();
                        // ResolveType maps the table name to its parent key column and table type.
                        parentKey = tableType.ResolveType(table.TableName);

                        // Deleted rows expose only their Original version, so their key is read
                        // from it. Added and modified rows use Current.
                        IEnumerable<object> deletes = from x in table.Rows.Cast<DataRow>() where x.RowState == DataRowState.Deleted select x[parentKey.ParentKeyField, DataRowVersion.Original];
                        IEnumerable<object> inserts = from x in table.Rows.Cast<DataRow>() where x.RowState == DataRowState.Added select x[parentKey.ParentKeyField, DataRowVersion.Current];
                        IEnumerable<object> updates = from x in table.Rows.Cast<DataRow>() where x.RowState == DataRowState.Modified select x[parentKey.ParentKeyField, DataRowVersion.Current];

                        if (parentKey != null)
                        {
                            // Each key is cast to Guid, so a parent key column holding another
                            // type throws InvalidCastException when ToList runs. An action is
                            // recorded only when it has at least one key.
                            if (deletes.Count() > 0) tableChanges.AddTableChanges(parentKey.TableType, TableChanges.DatabaseAction.Delete, deletes.Cast<System.Guid>().ToList());
                            if (inserts.Count() > 0) tableChanges.AddTableChanges(parentKey.TableType, TableChanges.DatabaseAction.Insert, inserts.Cast<System.Guid>().ToList());
                            if (updates.Count() > 0) tableChanges.AddTableChanges(parentKey.TableType, TableChanges.DatabaseAction.Update, updates.Cast<System.Guid>().ToList());
                        }
                    }
                }
            }
        }
    }
}
