/*
 * Stores upload queue items in a SQL Server Compact client-state database through NHibernate. The
 * constructor places the database file under the user data path and builds the NHibernate
 * configuration from resources in the client state model assembly. It creates the database and
 * schema if the file is missing, and only then builds the session factory that every method uses.
 * Each public method opens its own session and transaction, so no session outlives a call.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.IO;

    using log4net;

    using global::MediaLoader.ClientStateModel;
    using MediaLoader.DBCreator;

    using NHibernate;
    using NHibernate.Cfg;
    using NHibernate.Criterion;
    using NHibernate.Tool.hbm2ddl;

    using DorlaBex.Callezo.Core;
    using DorlaBex.MediaLoader.Contracts;

    #endregion

    internal sealed class UploadQueueRepository : IUploadQueueRepository
    {
        #region Constants and Fields

        /// <summary>
        /// Joined to the user data path in the constructor to form the database file path.
        /// </summary>
        private const string CLIENT_STATE_DATABASE_FILENAME = "ClientState.sdf";

        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string _clientStateDatabaseFilename;

        private readonly ISessionFactory _sessionFactory;

        #endregion

        #region Constructors and Destructors

        public UploadQueueRepository(IApplicationPaths applicationPaths)
        {
            // A non-null result is thrown at once, so applicationPaths is dereferenced only after
            // this check.
            ArgumentNullException exception = ErrorGenerator.NullException(applicationPaths, "applicationPaths");
            if (exception != null)
            {
                throw exception;
            }

            this._clientStateDatabaseFilename = Path.Combine(applicationPaths.UserDataPath.FullName, CLIENT_STATE_DATABASE_FILENAME);

            // The configuration must exist before the database check, because
            // CreateClientStateDatabase takes its connection string and schema from it.
            Configuration config = ConfigResolver.Configure(
                this._clientStateDatabaseFilename,
                global::MediaLoader.ClientStateModel.AssemblyResourceInfo.ClientStateModelAssembly,
                global::MediaLoader.ClientStateModel.AssemblyResourceInfo.NHibernateConfigResourceName);

            // Runs before BuildSessionFactory, so the file and tables exist before any session can
            // be opened.
            CreateClientStateDatabase(config);

            this._sessionFactory = config.BuildSessionFactory();
        }

        #endregion

        #region Public Properties

        public string ClientStateDatabaseFileName
        {
            get
            {
                return this._clientStateDatabaseFilename;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// criteria.List runs the query and fills the list before the session is disposed, so
        /// callers receive already loaded items.
        /// </summary>
        public IEnumerable<UploadItem> ReadAll()
        {
            using (ISession session = this._sessionFactory.OpenSession())
            {
                using (session.BeginTransaction())
                {
                    ICriteria criteria = session.CreateCriteria<UploadItem>();
                    return criteria.List<UploadItem>();
                }
            }
        }

        /// <summary>
        /// All items are saved in one transaction; if any Save throws, the transaction is disposed
        /// without Commit and rolled back. An empty sequence commits nothing.
        /// </summary>
        public void Save(IEnumerable<UploadItem> items)
        {
            using (ISession session = this._sessionFactory.OpenSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    foreach (UploadItem item in items)
                    {
                        session.Save(item);
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// SaveOrUpdate lets one call either insert a new item or update a stored one.
        /// </summary>
        public void Update(UploadItem item)
        {
            using (ISession session = this._sessionFactory.OpenSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    session.SaveOrUpdate(item);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes are grouped in one transaction, in the same way as Save.
        /// </summary>
        public void Delete(IEnumerable<UploadItem> itemsToDelete)
        {
            using (ISession session = this._sessionFactory.OpenSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    foreach (UploadItem item in itemsToDelete)
                    {
                        session.Delete(item);
                    }

                    transaction.Commit();
                }
            }
        }

        public void Delete(Guid mediaItemId)
        {
            using (ISession session = this._sessionFactory.OpenSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    // Only MediaItemId is set on the new UploadItem, so this removes the stored
                    // row only if the mapping identifies upload items by MediaItemId.
                    UploadItem item = new UploadItem { MediaItemId = mediaItemId };
                    session.Delete(item);
                    transaction.Commit();
                }
            }
        }

        #endregion

        #region Methods

        private void CreateClientStateDatabase(Configuration config)
        {
            // An existing file is left as it is, tables included; only a missing file triggers
            // creation.
            if (!File.Exists(ClientStateDatabaseFileName))
            {
                // SqlCeEngine creates the empty database file from the connection string held in
                // the NHibernate configuration; the tables are added next.
                SqlCeEngine engine = new SqlCeEngine(config.Properties["connection.connection_string"]);
                engine.CreateDatabase();

                SchemaExport export = new SchemaExport(config);
                // Drop(false, true) runs the drop script without echoing it; Create(true, true)
                // then echoes and runs the create script.
                export.Drop(false, true);
                export.Create(true, true);

                logger.Info("Client state database created.");
            }
        }

        #endregion
    }
}
