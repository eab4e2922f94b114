/*
 * Builds, seeds and tears down the application's database through an NHibernate Configuration, for
 * SQL Server (plain or Azure driver) or SQL Server Compact. Schema work first adds foreign keys to
 * the in-memory class mappings, exports DDL with SchemaExport, and then runs native SQL for one
 * constraint pair, clustered indexes and a clustered primary key. Database-level work creates,
 * drops or probes the catalog through a master connection or the .sdf file, and GenerateUsers adds
 * logins, users and roles. Seeding methods build a session factory from the configuration, use row
 * counts to skip what already exists, and insert system, library or station defaults. No state is
 * kept between calls: methods read the driver and connection string from the configuration and
 * open their own factories and connections as needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MediaLoader.Model;
using MediaLoader.Model.Defaults;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Driver;
using NHibernate.Mapping;
using NHibernate.Tool.hbm2ddl;
using DorlaBex.MediaLoader.Contracts;
using System.Linq;
using System.Globalization;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Data;

namespace DravoDex.Shared.Utilities
{
    /// <summary>
    /// Provides methods to generate the application schema, as well as any system level entities required for application proper function
    /// </summary>
    public static class SchemaAndEntityGenerator
    {
        /// <summary>
        /// Names for seeded rows that are also used to find them again. Station setup saves
        /// separation rules and a clockwheel under these names, and then GenerateUserPlayblocks and
        /// GenerateUserSettings query by the same strings, so changing a value here changes both
        /// sides together.
        /// </summary>
        private const string DEFAULT = "Default";
        private const string NO_RULES = "No Rules";
        private const string SWEEPER_SEPARATION = "Sweeper Separation";
        private const string DMCA_SEPARATION = "DMCA Separation";
        private const string HEAVY_ROTATION = "Heavy Rotation";
        private const string MEDIUM_ROTATION = "Medium Rotation";
        private const string LIGHT_ROTATION = "Light Rotation";
        private const string RARE_ROTATION = "Rare Rotation";
        /// <summary>
        /// Generates the database schema using the established database configuration
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="outputFileName"></param>
        public static void GenerateSchema(NHibernate.Cfg.Configuration configuration, string outputFileName = "")
        {
            // These calls only change the in-memory class mappings, adding foreign keys the
            // mapping files lack. They must run before the export below reads the configuration,
            // or the keys are absent from the generated DDL.
            CreateScheduledEventTaskForeignKeys(configuration);
            CreatePlaylistCategoryForeignKeys(configuration);
            CreateGenreForeignKeys(configuration);
            CreateMoodForeignKeys(configuration);
            CreateCategoryForeignKeys(configuration);
            CreateSepartionRuleForeignKeys(configuration);
            CreateQueueForeignKeys(configuration);
            CreateMediaItemStationStateForeignKeys(configuration);

            // These four keys point from link tables back to MediaItem, each with cascade delete.
            // Removing a media item therefore also removes its mood, genre, playlist and audio
            // setting rows.
            CreateMediaItemMoodForeignKeys(configuration);
            CreateMediaItemGenreForeignKeys(configuration);
            CreateMediaItemCategoryForeignKeys(configuration);
            CreateMediaItemAudioSettingsForeignKeys(configuration);

            //Generate the schema based on information in the configuration and hbm.xml files
            var schemaExport = new SchemaExport(configuration);            
            // A null or empty name writes no script file. The DDL is still executed against the
            // database either way.
            if (!string.IsNullOrEmpty(outputFileName))
            {
                schemaExport.SetOutputFile(outputFileName);
            }

            // Drop executes without echoing the script and removes existing tables. Create echoes
            // and executes, so each call rebuilds the schema from the current mappings and
            // discards any existing data.
            schemaExport.Drop(false, true);
            schemaExport.Create(true, true);
            
            //The Media Type Foreign key constraint cannot be established using the Hibernate mapping, MANUALLY create it here.
            CreateMediaTypeForeignKeysNatively(configuration);

            //If this is sql db, create clustered indexes
            var databaseClient = ResolveDatabaseClient(configuration);
            // Only the SqlClient and Azure drivers resolve to Sql2008. SQL Server Compact and
            // unknown drivers get no clustered indexes.
            if (databaseClient == DatabaseClient.Sql2008)
            {
                // Each call builds its own session factory and runs one CREATE CLUSTERED INDEX.
                // Columns are passed in key order, so the first name is the leading key: Category,
                // for example, is clustered by MediaLibraryReferenceId and then CategoryId.
                CreateClusteredIndex(configuration, "Category", "IDX_Category_MediaLibraryReferenceId_CategoryId", "MediaLibraryReferenceId", "CategoryId");
                CreateClusteredIndex(configuration, "Clockwheel", "IDX_Clockwheel_StationReferenceId_ClockwheelId", "StationReferenceId", "ClockwheelId");
                CreateClusteredIndex(configuration, "ClockwheelLineItem", "IDX_ClockwheelLineItem", "StationReferenceId", "ClockwheelId");
                CreateClusteredIndex(configuration, "DatabaseDataTable", "IDX_DatabaseDataTable_TableOrder", "TableOrder");
                CreateClusteredIndex(configuration, "Genre", "IDX_Genre_MediaLibraryReferenceId_GenreId", "MediaLibraryReferenceId", "GenreId");
                CreateClusteredIndex(configuration, "HistoryItem", "IDX_HistoryItem_StationReferenceId_DatePlayed", "StationReferenceId", "DatePlayed");
                CreateClusteredIndex(configuration, "ListenerStats", "IDX_ListenerStats_StationId_DateLogged_Interval", "StationId", "DateLogged", "Interval");
                CreateClusteredIndex(configuration, "MediaItem", "IDX_MediaItem_MediaLibraryReferenceId_MediaItemId", "MediaLibraryReferenceId", "MediaItemId");
                CreateClusteredIndex(configuration, "MediaItemGenre", "IDX_MediaItemGenre_MediaLibraryReferenceId_MediaItemId", "MediaLibraryReferenceId", "MediaItemId");
                CreateClusteredIndex(configuration, "MediaItemMood", "IDX_MediaItemMood_MediaLibraryReferenceId_MediaItemId", "MediaLibraryReferenceId", "MediaItemId");
                CreateClusteredIndex(configuration, "MediaType", "IDX_MediaType_MediaLibraryReferenceId_MediaTypeId", "MediaLibraryReferenceId", "MediaTypeId");
                CreateClusteredIndex(configuration, "Mood", "IDX_Mood_MoodId_MediaLibraryReferenceId", "MoodId", "MediaLibraryReferenceId");
                CreateClusteredIndex(configuration, "PlaylistCategoryItem", "IDX_PlaylistCategoryItem_StationReferenceId_PlaylistCategoryId_ItemId", "MediaLibraryReferenceId", "PlaylistCategoryId", "ItemId");
                CreateClusteredIndex(configuration, "QueueItem", "IDX_QueueItem", "StationReferenceId", "SortValue", "ItemId");
                CreateClusteredIndex(configuration, "ScheduledEvent", "IDX_ScheduleEvent_StationReferenceId_ScheduledEventId", "StationReferenceId", "ScheduledEventId");
                CreateClusteredIndex(configuration, "ScheduledEventTask", "IDX_ScheduleEventTask_StationReferenceId_ScheduledEventId", "StationReferenceId", "ScheduledEventId");
                CreateClusteredIndex(configuration, "SeparationRule", "IDX_SeparationRule_StationReferenceId_SeparationRuleId", "StationReferenceId", "SeparationRuleId");
                CreateClusteredIndex(configuration, "ServerLogEntry", "IDX_ServerLogEntry_StationReferenceId_LoggedDate", "StationReferenceId", "LoggedDate");
                CreateClusteredIndex(configuration, "SharedSetting", "IDX_SharedSetting_StationReferenceId", "StationReferenceId");
                CreateClusteredIndex(configuration, "Task", "IDX_Task_StationReferenceId_TaskId", "StationReferenceId", "TaskId");
                CreateClusteredIndex(configuration, "UserServiceToken", "IDX_UserServiceToken_UserServiceTokenId", "UserServiceTokenId");

                // Runs last and only on SQL Server. It replaces MediaItemStationState's existing
                // primary key with a clustered one on MediaItemId and StationReferenceId.
                CreateMediaItemStationStateClusterdPrimaryKey(configuration);
            }

        }

        /// <summary>
        /// Generates the basic database schema using the established database configuration
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="outputFileName"></param>
        public static void GenerateBasicSchema(NHibernate.Cfg.Configuration configuration, string outputFileName = "")
        {
            //Generate the schema based on information in the configuration and hbm.xml files
            var schemaExport = new SchemaExport(configuration);
            // Same drop-and-create as GenerateSchema, but without the added foreign keys, native
            // constraints or clustered indexes. Only what the mapping files declare is created.
            if (!string.IsNullOrEmpty(outputFileName))
            {
                schemaExport.SetOutputFile(outputFileName);
            }

            schemaExport.Drop(false, true);
            schemaExport.Create(true, true);
        }

        /// <summary>
        /// Adds required system level entities to the database
        /// </summary>
        /// <param name="configuration"></param>
        public static void GenerateDefaultSystemEntities(NHibernate.Cfg.Configuration configuration)
        {
            //In order to use custom Guids we must add some code to the Model's core NHibernate configuration.
            //Custom Tactics are: 1) Create an adapter pattern class that accepts Xml configuration to override default implementation ala Windsor.
            //                    2) Manually set action per class - If this is just an isolated case, then this is the best path to go
            //
            //The following will look a the collection of classes in this case, set the <generater class="{fully class type}"/> xml tag on the ID propery of the class.
            //this is only happens if we're working with guid based  Id

            AllowCustomGuidGenerators(configuration);

            //Build the session factory from the configuration
            var sessionFactory = configuration.BuildSessionFactory();

            // Each collection is inserted in its own stateless-session transaction, in this order:
            // media types, genres, moods, categories, tasks, then table-order rows. A failure in
            // one collection leaves the collections before it committed. For categories, only the
            // Category part of each generated item is stored.
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateSystemMediaTypes(0).Select(i => i as object));
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateSystemGenres(0).Select(i => i as object));
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateSystemMoods(0).Select(i => i as object));
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateSystemCategories(0).Select(x => x.Category as object));
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateSystemTasks(0).Select(x => x as object));
            PersistsSystemEntities(sessionFactory, EntityDefaults.GenerateDatabaseDataTable().Select(i => i as object));  //Ordering of tables for insert/deleting
        }

        /// <summary>
        /// Adds required system level entities to the database
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="mediaLibraryId"></param>
        public static void GenerateDefaultLibraryEntities(NHibernate.Cfg.Configuration configuration, long mediaLibraryId = 0)
        {
            //In order to use custom Guids we must add some code to the Model's core NHibernate configuration.
            //Custom Tactics are: 1) Create an adapter pattern class that accepts Xml configuration to override default implementation ala Windsor.
            //                    2) Manually set action per class - If this is just an isolated case, then this is the best path to go
            //
            //The following will look a the collection of classes in this case, set the <generater class="{fully class type}"/> xml tag on the ID propery of the class.
            //this is only happens if we're working with guid based  Id

            AllowCustomGuidGenerators(configuration);

            //Build the session factory from the configuration
            var sessionFactory = configuration.BuildSessionFactory();

            // Counts Category rows owned by this library, returned as a single int by the count
            // projection. Zero means the library has no categories at all, not merely no example
            // playlist.
            int userCategoryCount = 0;
            using (var session = sessionFactory.OpenSession())
            {
                userCategoryCount = session.CreateCriteria(typeof(CategoryRow)).
                                                SetProjection(Projections.Count("MediaLibraryReferenceId")).
                                                Add(Restrictions.Eq("MediaLibraryReferenceId", mediaLibraryId)).
                                                UniqueResult<int>();
            }
            //If the user category count is zero, this is a new library and we should creeate the user categories
            if (userCategoryCount == 0)
            {
                // Only a library with no categories gets the example playlist, so a second call
                // for the same library adds nothing.
                GenerateUserCategories(sessionFactory, mediaLibraryId);
            }
        }

        /// <summary>
        /// Removes user generated entities from to the database
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="mediaLibraryId"></param>
        public static void DeleteDefaultLibraryEntities(NHibernate.Cfg.Configuration configuration, long mediaLibraryId = 0)
        {
            //Build the session factory from the configuration
            var sessionFactory = configuration.BuildSessionFactory();

            // Deletes every Category row whose MediaLibraryReferenceId equals the given id, not
            // just the example playlist. With the default of 0, it deletes the rows stored under
            // 0.
            DeleteUserCategories(sessionFactory, mediaLibraryId);

        }

        /// <summary>
        /// Adds required station level entities to the database
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="stationId"></param>
        public static void GenerateDefaultStationEntities(NHibernate.Cfg.Configuration configuration, long stationId, long mediaLibraryId = 0)
        {
            //In order to use custom Guids we must add some code to the Model's core NHibernate configuration.
            //Custom Tactics are: 1) Create an adapter pattern class that accepts Xml configuration to override default implementation ala Windsor.
            //                    2) Manually set action per class - If this is just an isolated case, then this is the best path to go
            //
            //The following will look a the collection of classes in this case, set the <generater class="{fully class type}"/> xml tag on the ID propery of the class.
            //this is only happens if we're working with guid based  Id

            AllowCustomGuidGenerators(configuration);

            //Build the session factory from the configuration
            var sessionFactory = configuration.BuildSessionFactory();

            var playlistsCount = 0;
            var settingsCount = 0;
            // The long id is cast to int before building the folder Guid, so ids outside the int
            // range are truncated to their low 32 bits. GenerateStationFolderId shows how the Guid
            // is laid out.
            var stationFolderId = GenerateStationFolderId((int)stationId);
            using (var session = sessionFactory.OpenSession())
            {
                // Two independent probes. Settings rows show whether the station's rules,
                // clockwheels and settings exist, and a Category row with the station folder Guid
                // shows whether its playlist folder exists. Each part is generated separately
                // below.
                settingsCount = session.CreateCriteria(typeof(SharedSetting)).
                                                SetProjection(Projections.Count("StationReferenceId")).
                                                Add(Restrictions.Eq("StationReferenceId", stationId)).
                                                UniqueResult<int>();

                playlistsCount = session.CreateCriteria(typeof(CategoryRow)).
                                                SetProjection(Projections.Count("CategoryId")).
                                                Add(Restrictions.Eq("CategoryId", stationFolderId)).
                                                UniqueResult<int>();
            }
            //If either result is zero, then this station does not exist - generate it
            if (settingsCount == 0 || playlistsCount == 0)
            {
                // All rows created here share one session and one transaction. If any step throws,
                // the using blocks dispose the transaction uncommitted, and none of the station's
                // new rows are kept.
                using (var session = sessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        //Create the settings, sep rules, and clockwheel
                        if (settingsCount == 0)
                        {
                            // Order matters. Playblocks look up, by name, the separation rules
                            // saved just before them, and settings look up the Default clockwheel
                            // saved by playblocks, all in this same session.
                            GenerateUserSeparationRules(session, stationId);

                            GenerateUserPlayblocks(session, stationId);

                            GenerateUserSettings(session, stationId);
                        }

                        //Create the station playlist
                        if (mediaLibraryId > 0 && playlistsCount == 0)
                        {
                            // Example: station 7 gets folder Guid
                            // 00000000-0000-0000-AAAA-000000000007, named "Station Playlists (7)",
                            // with no parent and owned by the given library.
                            session.Save(new CategoryRow(stationFolderId,
                                                            string.Format(CultureInfo.InvariantCulture, "Station Playlists ({0})", stationId),
                                                            CategoryType.Folder,
                                                            null,
                                                            mediaLibraryId));
                        }

                        // Commits the settings block and the folder together. When only one of
                        // them was missing, only that part was added before this commit.
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Removes user generated entities
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="stationStateId"></param>
        public static void DeleteDefaultStationEntities(NHibernate.Cfg.Configuration configuration, long stationStateId)
        {
            //Build the session factory from the configuration
            var sessionFactory = configuration.BuildSessionFactory();

            // Each delete runs in its own session and transaction, so if a later step fails, the
            // earlier deletions stay committed. Settings go first, then clockwheels, then
            // separation rules.
            DeleteUserSettings(sessionFactory, stationStateId);

            DeleteUserClockwheel(sessionFactory, stationStateId);

            DeleteUserSeparationRules(sessionFactory, stationStateId);


        }

        /// <summary>
        /// Generates a read-only and read-write db login.  User needs permissions to create logins.
        /// </summary>
        /// <param name="configuration"></param>
        public static bool GenerateUsers(NHibernate.Cfg.Configuration configuration)
        {
            bool success = false;

            string connectionSring = configuration.Properties["connection.connection_string"];
            string driverClass = configuration.Properties["connection.driver_class"];
            // Only the SqlClient and Azure drivers do anything here. Any other driver, including
            // SQL Server Compact, falls through without creating anything and without an
            // exception.
            switch (driverClass)
            {
                case "NHibernate.Driver.SqlClientDriver":
                case "NHibernate.SqlAzure.SqlAzureClientDriver, NHibernate.SqlAzure":
                    // Logins are created only if missing, so this part can run again. The CREATE
                    // USER statements below are likewise skipped for users that already exist.
                    if (!LoginExists(configuration, "readonlylogin"))
	                {
		                CreateLogin(configuration, "readonlylogin");
	                }

                    if (!LoginExists(configuration, "readwritelogin"))
                    {
                        CreateLogin(configuration, "readwritelogin");
                    }

                    // The role must exist before the sp_addrolemember calls below add both users
                    // to it.
                    if (!RoleExists(configuration, "db_executor"))
                    {
                        CreateRole(configuration);
                    }

                    // User and role statements run against the application database using the
                    // configured connection string, while logins were created through the master
                    // connection. CREATE USER ... FROM LOGIN needs those logins to exist already,
                    // which is why they come first.
                    using (SqlConnection databaseCon = new SqlConnection(connectionSring))
                    {
                        SqlCommand createUserReadonly = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "IF DATABASE_PRINCIPAL_ID('readonlyuser') IS NULL CREATE USER readonlyuser FROM LOGIN readonlylogin;"), databaseCon);
                        SqlCommand createUserReadWrite = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "IF DATABASE_PRINCIPAL_ID('readwriteuser') IS NULL CREATE USER readwriteuser FROM LOGIN readwritelogin;"), databaseCon);
                        // readonlyuser joins db_datareader and readwriteuser joins db_datawriter.
                        // Both also join db_executor, whose database-wide EXECUTE grant lets them
                        // run stored procedures.
                        SqlCommand roleReadOnly = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_datareader', 'readonlyuser';"), databaseCon);
                        SqlCommand roleReadWrite = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_datawriter', 'readwriteuser';"), databaseCon);
                        SqlCommand executeSpReadOnly = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_executor', 'readonlyuser';"), databaseCon);
                        SqlCommand executeSpReadWrite = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_executor', 'readwriteuser';"), databaseCon);

                        // readwriteuser is also added to db_owner. The NETWORK SERVICE membership
                        // is prepared here, but it is executed only for an Express data source.
                        SqlCommand createOwner = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_owner', 'readwriteuser';"), databaseCon);
                        SqlCommand addOwnerMembership = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "EXEC sp_addrolemember 'db_owner', 'NT AUTHORITY\\NETWORK SERVICE';"), databaseCon);
                      
                        databaseCon.Open();

                        createUserReadonly.ExecuteNonQuery();
                        createUserReadWrite.ExecuteNonQuery();

                        roleReadOnly.ExecuteNonQuery();
                        roleReadWrite.ExecuteNonQuery();

                        executeSpReadOnly.ExecuteNonQuery();
                        executeSpReadWrite.ExecuteNonQuery();

                        createOwner.ExecuteNonQuery();

                        // The test only looks for "sqlexpress" in the data source, so any data
                        // source whose name contains it passes, whatever the host.
                        if (IsLocalSqlDatabase(configuration))
                        {
                            addOwnerMembership.ExecuteNonQuery();
                        }

                        databaseCon.Close();
                    }
                    break;
                default:
                    break;
            }


            return success;
        }

        /// <summary>
        /// Creates the database if it does not already exists
        /// </summary>
        /// <param name="configuration"></param>
        public static bool CreateDatabase(NHibernate.Cfg.Configuration configuration)
        {
            bool success = false;

            string connectionSring = configuration.Properties["connection.connection_string"];
            DatabaseClient databaseClient = ResolveDatabaseClient(configuration);
            switch (databaseClient)
            {
                case DatabaseClient.Sql2008:
                    // DatabaseName keeps only the leading word characters of the catalog name. For
                    // example, "Initial Catalog=Media_DB;" gives Media_DB, and a string that
                    // matches none of its patterns gives an empty name.
                    var databaseName = DatabaseName(connectionSring);

                    StringBuilder createDatabaseCommand = new StringBuilder();
                    createDatabaseCommand.AppendLine(String.Format(CultureInfo.InvariantCulture, "CREATE DATABASE {0};", databaseName));

                    // The command runs over a master connection because the target catalog does
                    // not exist yet. SQL Server rejects CREATE DATABASE for a name that already
                    // exists, so callers can check DatabaseExists first.
                    using (SqlConnection connection = MasterDatabase(connectionSring))
                    {
                        SqlCommand createDatabase = new SqlCommand(createDatabaseCommand.ToString(), connection);

                        createDatabase.Connection.Open();
                        createDatabase.ExecuteNonQuery();
                        createDatabase.Connection.Close();
                    }

                    success = true;
                    break;
                case DatabaseClient.SqlCE:
                    string databaseFileName = string.Empty;
                    // Captures everything after "Data Source=" up to the last "sdf" preceded by
                    // any character. For example, "Data Source=C:\Data\media.sdf;Max Database
                    // Size=256" gives C:\Data\media.sdf. Without a match, the file name stays
                    // empty.
                    var regexSqlCE = new Regex(@"Data Source\s*=\s*(?<filePath>.*.sdf)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (regexSqlCE.IsMatch(connectionSring))
                    {
                        databaseFileName = regexSqlCE.Match(connectionSring).Groups["filePath"].Value;
                    }

                    // An existing file is left untouched and still reports success. Only a missing
                    // file is created, after its folder is created.
                    if (!File.Exists(databaseFileName))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(databaseFileName)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(databaseFileName));
                        }

                        // SqlCeEngine creates the .sdf from the full connection string, so the
                        // options in that string apply to the new file.
                        var engine = new SqlCeEngine(connectionSring);
                        engine.CreateDatabase();

                        success = true;  
                    }
                    success = true;
                    break;
                default:
                    // ResolveDatabaseClient returns Unknown for any other driver, and that case
                    // ends here with an exception rather than a false result.
                    throw new NotImplementedException("Driver class not yet supported");
            }

            return success;
        }

        /// <summary>
        /// Drops the catalog on SQL Server or deletes the .sdf file on Compact. It matches the
        /// driver string directly instead of calling ResolveDatabaseClient, using the same three
        /// driver names.
        /// </summary>
        public static bool DropDatabase(NHibernate.Cfg.Configuration configuration)
        {
            bool success = false;

            string connectionString = configuration.Properties["connection.connection_string"];
            string driverClass = configuration.Properties["connection.driver_class"];
            switch (driverClass)
            {
                case "NHibernate.Driver.SqlClientDriver":
                case "NHibernate.SqlAzure.SqlAzureClientDriver, NHibernate.SqlAzure":
                    IDbCommand databaseDrop = null;
                    var databaseName = DatabaseName(connectionString);

                    StringBuilder dropDatabaseCommand = new StringBuilder();
                    // SINGLE_USER WITH ROLLBACK IMMEDIATE first rolls back and disconnects other
                    // sessions, because SQL Server will not drop a database that is in use. Both
                    // statements go in one batch over a master connection, since a connection
                    // cannot drop its own current database.
                    dropDatabaseCommand.AppendLine(String.Format(CultureInfo.InvariantCulture, "ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE;", databaseName));
                    dropDatabaseCommand.AppendLine(String.Format(CultureInfo.InvariantCulture, "DROP DATABASE {0};", databaseName));

                    using (SqlConnection connection = MasterDatabase(connectionString))
                    {
                        databaseDrop = new SqlCommand(dropDatabaseCommand.ToString(), connection);

                        databaseDrop.Connection.Open();
                        databaseDrop.ExecuteNonQuery();
                        databaseDrop.Connection.Close();
                    }

                    success = true;
                    break;
                case "NHibernate.Driver.SqlServerCeDriver":
                    string databaseFileName = string.Empty;
                    var regexSqlCE = new Regex(@"Data Source\s*=\s*(?<filePath>.*.sdf)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (regexSqlCE.IsMatch(connectionString))
                    {
                        databaseFileName = regexSqlCE.Match(connectionString).Groups["filePath"].Value;
                    }

                    // A missing file is not treated as an error; the method still returns true, so
                    // a second drop also succeeds.
                    if (File.Exists(databaseFileName))
                    {
                        File.Delete(databaseFileName);
                    }

                    success = true;
                    break;
                default:
                    throw new NotImplementedException("Driver class not yet supported");
            }

            return success;
        }

        /// <summary>
        /// Reports whether the configured catalog or .sdf file exists, without creating anything.
        /// </summary>
        public static bool DatabaseExists(NHibernate.Cfg.Configuration configuration)
        {
            bool exists = false;

            string connectionSring = configuration.Properties["connection.connection_string"];
            string driverClass = configuration.Properties["connection.driver_class"];
            switch (driverClass)
            {
                case "NHibernate.Driver.SqlClientDriver":
                case "NHibernate.SqlAzure.SqlAzureClientDriver, NHibernate.SqlAzure":
                    IDbCommand databaseExists = null;
                    var databaseName = DatabaseName(connectionSring);

                    StringBuilder checkDatabaseCommand = new StringBuilder();
                    // The query always yields 1 or 0 as an int, so the scalar can be cast
                    // directly. The name is looked up in master.dbo.sysdatabases over a master
                    // connection, since the target database may not exist.
                    checkDatabaseCommand.AppendLine(String.Format(CultureInfo.InvariantCulture, "IF  EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = N'{0}') SELECT 1 ELSE SELECT 0;", databaseName));

                    int queryResult = 0;
                    using (SqlConnection connection = MasterDatabase(connectionSring))
                    {
                        databaseExists = new SqlCommand(checkDatabaseCommand.ToString(), connection);

                        databaseExists.Connection.Open();
                        queryResult = (int)databaseExists.ExecuteScalar();
                        databaseExists.Connection.Close();
                    }

                    if (queryResult == 1)
                    {
                        exists = true;
                    }
                    else
                    {
                        exists = false;
                    }
                    break;
                case "NHibernate.Driver.SqlServerCeDriver":
                    string databaseFileName = string.Empty;
                    var regexSqlCE = new Regex(@"Data Source\s*=\s*(?<filePath>.*.sdf)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (regexSqlCE.IsMatch(connectionSring))
                    {
                        databaseFileName = regexSqlCE.Match(connectionSring).Groups["filePath"].Value;
                    }

                    // An unmatched connection string leaves the path empty, so this returns false
                    // straight away, as it does for a missing file.
                    if (!File.Exists(databaseFileName))
                    {
                        return false;
                    }
                    exists = true;
                    break;
                default:
                    throw new NotImplementedException("Driver class not yet supported");
            }

            return exists;
        }

        /// <summary>
        /// Loads spUpdatePlayedState.sql from this assembly's embedded resources and executes it as
        /// a single command.
        /// </summary>
        public static bool CreateStoredProcedures(NHibernate.Cfg.Configuration configuration)
        {
            bool success = false;

            // The resource name is the executing assembly's name followed by
            // ".Resources.spUpdatePlayedState.sql". Renaming either the assembly or the resource
            // makes LoadResource fail.
            string updatePlayedStates = LoadResource(string.Format(CultureInfo.InvariantCulture, "{0}.Resources.spUpdatePlayedState.sql", Assembly.GetExecutingAssembly().GetName().Name));
            ExecuteSqlString(configuration, updatePlayedStates);

            return success;
        }

        public static bool CreateTriggers(NHibernate.Cfg.Configuration configuration)
        {
            bool success = false;

            // The two trigger scripts run one after the other, each through its own session
            // factory. If the first one throws, the second never runs.
            string mediaItemGenreTrigger = LoadResource(string.Format(CultureInfo.InvariantCulture, "{0}.Resources.mediaitemGenre_mediaLibrary_trigger.sql", Assembly.GetExecutingAssembly().GetName().Name));
            ExecuteSqlString(configuration, mediaItemGenreTrigger);

            string mediaItemMoodTrigger = LoadResource(string.Format(CultureInfo.InvariantCulture, "{0}.Resources.mediaItemMood_mediaLibrary_trigger.sql", Assembly.GetExecutingAssembly().GetName().Name));
            ExecuteSqlString(configuration, mediaItemMoodTrigger);

            success = true;

            return success;
        }

        /// <summary>
        /// Generates the default shared settings for a station.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stationStateId"></param>
        private static void GenerateUserSettings(ISession session, long stationStateId)
        {
            // UniqueResult throws if the station has more than one clockwheel named Default, and
            // returns null if it has none, in which case reading ClockwheelId fails.
            // GenerateUserPlayblocks must already have saved that clockwheel in this session.
            ClockwheelRow defaultClockwheel = session.CreateCriteria(typeof(ClockwheelRow)).Add(Restrictions.Eq("StationReferenceId", stationStateId)).
                                                Add(Restrictions.Eq("Name", DEFAULT)).UniqueResult<ClockwheelRow>();

            // Every setting is stored as a string: the active clockwheel as its Id text, booleans
            // as "True" or "False", and two entries with a null value.
            session.Save(new SharedSetting("ActiveClockwheel", defaultClockwheel.ClockwheelId.ToString(), stationStateId));
            session.Save(new SharedSetting("ClockwheelPosition", null, stationStateId));
            session.Save(new SharedSetting("LoopQueuePlaylist", Boolean.FalseString, stationStateId));
            session.Save(new SharedSetting("MinimumQueueSize", "0", stationStateId));
            session.Save(new SharedSetting("EnableFailoverLogic", Boolean.TrueString, stationStateId));
            session.Save(new SharedSetting("MetadataSource", null, stationStateId)); //Not set on the Client Side, this is for the future
        }

        private static void DeleteUserSettings(ISessionFactory sessionFactory, long stationStateId)
        {
            using (var tempSession = sessionFactory.OpenSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    // Loads every setting of the station and deletes them one at a time inside the
                    // transaction. Nothing is removed unless the commit is reached.
                    var deleteQueue = tempSession.CreateCriteria(typeof(SharedSetting)).Add(Restrictions.Eq("StationReferenceId", stationStateId)).List<SharedSetting>();
                    foreach (var setting in deleteQueue)
                    {
                        tempSession.Delete(setting);
                    }

                    transaction.Commit();
                }
            }
        }

        private static void GenerateUserCategories(ISessionFactory sessionFactory, long mediaLibraryId)
        {
            // The parent is the first default category named "Shared Playlists" or "Playlists". If
            // neither exists, FirstOrDefault returns null and the next line throws.
            var sharedPlaylistsRow = EntityDefaults.Categories.Select(x => x.Category).Where(x => x.Name == "Shared Playlists" || x.Name == "Playlists").FirstOrDefault();
            // A new Guid is created on each call, so the example row is identified only by its
            // library id and by the count check in GenerateDefaultLibraryEntities.
            var exampleUserPlaylist = new CategoryRow(Guid.NewGuid(), "Example Playlist", CategoryType.Library, sharedPlaylistsRow.CategoryId, mediaLibraryId);

            // A stateless session inserts the row directly, without a first-level cache or
            // cascades.
            using (var tempSession = sessionFactory.OpenStatelessSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    tempSession.Insert(exampleUserPlaylist);
                    transaction.Commit();
                }
            }
        }

        private static void DeleteUserCategories(ISessionFactory sessionFactory, long mediaLibraryId)
        {
            using (var tempSession = sessionFactory.OpenSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    // Loads and deletes every category of the library in one transaction. When the
                    // schema came from GenerateSchema, the cascade on FK_CategoryId also makes the
                    // database remove playlist items that point at these categories.
                    var deleteQueue = tempSession.CreateCriteria(typeof(CategoryRow)).Add(Restrictions.Eq("MediaLibraryReferenceId", mediaLibraryId)).List<CategoryRow>();
                    foreach (var queueItem in deleteQueue)
                    {
                        tempSession.Delete(queueItem);
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Creates a sample of user driven separation rules
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stationStateId"></param>
        private static void GenerateUserSeparationRules(ISession session, long stationStateId)
        {
            //The default separation rule included with the installation
            session.Save(CreateSeparationRule(DEFAULT, TimeSpan.FromMinutes(60), TimeSpan.FromMinutes(45),
                                                       TimeSpan.FromMinutes(60), TimeSpan.FromMinutes(60), stationStateId));


            // The four values after the name are the album, artist, title and track repeat limits,
            // in CreateSeparationRule's order. No Rules sets all four to zero, while Default and
            // DMCA Separation both use 60, 45, 60 and 60 minutes.
            session.Save(CreateSeparationRule(NO_RULES, TimeSpan.FromMinutes(0), TimeSpan.FromMinutes(0),
                                                        TimeSpan.FromMinutes(0), TimeSpan.FromMinutes(0), stationStateId));

            session.Save(CreateSeparationRule(SWEEPER_SEPARATION, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5),
                                                        TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(15), stationStateId));

            session.Save(CreateSeparationRule(DMCA_SEPARATION, TimeSpan.FromMinutes(60), TimeSpan.FromMinutes(45),
                                                    TimeSpan.FromMinutes(60), TimeSpan.FromMinutes(60), stationStateId));

            session.Save(CreateSeparationRule(HEAVY_ROTATION, TimeSpan.FromHours(1), TimeSpan.FromHours(1),
                                                        TimeSpan.FromHours(1), TimeSpan.FromHours(1), stationStateId));

            // Example: Medium Rotation allows the same album again after 1 hour, the same artist
            // after 2 hours, and the same title or track after 4 hours.
            session.Save(CreateSeparationRule(MEDIUM_ROTATION, TimeSpan.FromHours(1), TimeSpan.FromHours(2),
                                                        TimeSpan.FromHours(4), TimeSpan.FromHours(4), stationStateId));

            session.Save(CreateSeparationRule(LIGHT_ROTATION, TimeSpan.FromHours(12), TimeSpan.FromHours(12),
                                                        TimeSpan.FromHours(12), TimeSpan.FromHours(12), stationStateId));

            // Rare Rotation has the widest spacing: 12 hours for album and artist, 1 day for title
            // and 4 days for track.
            session.Save(CreateSeparationRule(RARE_ROTATION, TimeSpan.FromHours(12), TimeSpan.FromHours(12),
                                                        TimeSpan.FromDays(1), TimeSpan.FromDays(4), stationStateId));
        }

        private static void DeleteUserSeparationRules(ISessionFactory sessionFactory, long stationStateId)
        {
            using (var tempSession = sessionFactory.OpenSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    // Loads every separation rule of the station and deletes each one within a
                    // single transaction.
                    var deleteQueue = tempSession.CreateCriteria(typeof(SeparationRule)).Add(Restrictions.Eq("StationReferenceId", stationStateId)).List<SeparationRule>();
                    foreach (var separationRule in deleteQueue)
                    {
                        tempSession.Delete(separationRule);
                    }

                    transaction.Commit();
                }
            }
        }

        private static void GenerateUserPlayblocks(ISession session, long stationStateId)
        {
            // Each rule is found by name and station among the rows saved earlier in this session.
            // FirstOrDefault returns null for a missing rule, and the line items below would then
            // throw when reading SeparationRuleId.
            SeparationRule noRules = session.QueryOver<SeparationRule>().Where(x => x.Name == NO_RULES && x.StationReferenceId == stationStateId).List().FirstOrDefault();
            SeparationRule heavyRotation = session.QueryOver<SeparationRule>().Where(x => x.Name == HEAVY_ROTATION && x.StationReferenceId == stationStateId).List().FirstOrDefault();
            SeparationRule mediumRotation = session.QueryOver<SeparationRule>().Where(x => x.Name == MEDIUM_ROTATION && x.StationReferenceId == stationStateId).List().FirstOrDefault();
            SeparationRule rareRotation = session.QueryOver<SeparationRule>().Where(x => x.Name == RARE_ROTATION && x.StationReferenceId == stationStateId).List().FirstOrDefault();
            SeparationRule sweeperSeparation = session.QueryOver<SeparationRule>().Where(x => x.Name == SWEEPER_SEPARATION && x.StationReferenceId == stationStateId).List().FirstOrDefault();

            //Library categories can be opened and asigned to the uli's.
            Guid musicSetId = FindCategoryId();
            // Music items come from the category tied to media type code MUS, and sweepers from
            // the category tied to SID. FindCategoryId throws unless exactly one media type and
            // exactly one category match.
            Guid sweeperId = FindCategoryId("SID");
            // Single throws if no default category, or more than one, is named All Media in any
            // letter case.
            Guid allMediaId = EntityDefaults.Categories.Where(x => x.Category.Name.Equals("All Media", StringComparison.OrdinalIgnoreCase)).Single().Category.CategoryId;

            // The Default clockwheel has a single line item that draws from All Media under No
            // Rules.
            ClockwheelLineItemRow cwliOneAllMedia = new ClockwheelLineItemRow(allMediaId, noRules.SeparationRuleId, SelectionLogicType.HeavyRotation, stationStateId, 0);

            // The example clockwheel's four items are numbered 0 to 3 in the order passed. The
            // first three draw from the music category and the last from the sweeper category.
            ClockwheelLineItemRow cwliOneHeavy = new ClockwheelLineItemRow(musicSetId, heavyRotation.SeparationRuleId, SelectionLogicType.Queued, stationStateId, 0);
            ClockwheelLineItemRow cwliTwoMedium = new ClockwheelLineItemRow(musicSetId, mediumRotation.SeparationRuleId, SelectionLogicType.MediumRotation, stationStateId, 1);
            ClockwheelLineItemRow cwliThreeRare = new ClockwheelLineItemRow(musicSetId, rareRotation.SeparationRuleId, SelectionLogicType.HeavyRotation, stationStateId, 2);
            ClockwheelLineItemRow cwliFourSweeper = new ClockwheelLineItemRow(sweeperId, sweeperSeparation.SeparationRuleId, SelectionLogicType.Queued, stationStateId, 3);

            var defaultClockwheel = new ClockwheelRow(DEFAULT, new ClockwheelLineItemRow[] { cwliOneAllMedia }, stationStateId);
            var exampleClockwheel = new ClockwheelRow("Example Playblock", new ClockwheelLineItemRow[] { cwliOneHeavy, cwliTwoMedium, cwliThreeRare, cwliFourSweeper }, stationStateId);

            // Line items are saved before the clockwheels that list them.
            session.Save(cwliOneAllMedia);
            session.Save(cwliOneHeavy);
            session.Save(cwliTwoMedium);
            session.Save(cwliThreeRare);
            session.Save(cwliFourSweeper);
            session.Save(defaultClockwheel);
            session.Save(exampleClockwheel);
        }

        private static void DeleteUserClockwheel(ISessionFactory sessionFactory, long stationStateId)
        {
            using (var tempSession = sessionFactory.OpenSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    // Loads every Clockwheel row of the station and deletes each one in a single
                    // transaction.
                    var deleteQueue = tempSession.CreateCriteria(typeof(Clockwheel)).Add(Restrictions.Eq("StationReferenceId", stationStateId)).List<Clockwheel>();
                    foreach (var clockwheel in deleteQueue)
                    {
                        tempSession.Delete(clockwheel);
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Builds a rule for the station with its limits in album, artist, title and track order.
        /// The caller is responsible for saving it.
        /// </summary>
        private static SeparationRule CreateSeparationRule(string name, TimeSpan albumRepeatLimit, TimeSpan artistRepeatLimit, TimeSpan titleRepeatLimit, TimeSpan trackRepeatLimit, long stationStateId)
        {
            return new SeparationRule(stationStateId) { Name = name, AlbumRepeatLimit = albumRepeatLimit, ArtistRepeatLimit = artistRepeatLimit, TitleRepeatLimit = titleRepeatLimit, TrackRepeatLimit = trackRepeatLimit };
        }

        /// <summary>
        /// Applies NHMappingHelper.SetGeneraterStrategy to the CategoryRow, Genre and Mood class
        /// mappings. Callers run this before BuildSessionFactory, because the factory is built from
        /// the mappings as they stand at that moment.
        /// </summary>
        private static void AllowCustomGuidGenerators(NHibernate.Cfg.Configuration cfg)
        {
            Type[] mappedTypes = { typeof(CategoryRow), typeof(Genre), typeof(Mood) };

            foreach (Type type in mappedTypes)
            {
                NHMappingHelper.SetGeneraterStrategy(cfg.GetClassMapping(type));
            }
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (ScheduledEventTask:Task)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateScheduledEventTaskForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var scheduleEventTaskMapping = cfg.GetClassMapping(typeof(ScheduledEventTask));
            var taskMapping = cfg.GetClassMapping(typeof(Task));

            // AddForeignKey takes the child mapping, the constraint name and the child column,
            // then the parent mapping and its column. Here ScheduledEventTask.TaskId references
            // Task.TaskId.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(scheduleEventTaskMapping, "FK_TaskId", "TaskId",
                                                                                        taskMapping, "TaskId");

            // CascadeDeleteEnabled makes the exported DDL declare ON DELETE CASCADE, so deleting a
            // Task also deletes its ScheduledEventTask rows in the database.
            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (PlaylistCategoryItemRow:CategoryRow)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreatePlaylistCategoryForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var playlistCategoryItemRow = cfg.GetClassMapping(typeof(PlaylistCategoryItemRow));
            var categoryRow = cfg.GetClassMapping(typeof(CategoryRow));

            // PlaylistCategoryItemRow.PlaylistCategoryId references CategoryRow.CategoryId. With
            // cascade enabled, deleting a category removes its playlist items.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(playlistCategoryItemRow, "FK_CategoryId", "PlaylistCategoryId",
                                                                                        categoryRow, "CategoryId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (MediaItemGenre:Genre)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateGenreForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaItemGenre = cfg.GetClassMapping(typeof(MediaItemGenreRow));
            var genre = cfg.GetClassMapping(typeof(Genre));

            // MediaItemGenreRow.GenreId references Genre.GenreId, so deleting a genre removes its
            // links to media items.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaItemGenre, "FK_GenreId", "GenreId",
                                                                                        genre, "GenreId");
            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (MediaItemMood:Mood)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMoodForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaItemGenre = cfg.GetClassMapping(typeof(MediaItemMoodRow));
            var genre = cfg.GetClassMapping(typeof(Mood));

            // The mappings loaded here are MediaItemMoodRow and Mood. MoodId references MoodId,
            // with cascade delete from a mood to its links to media items.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaItemGenre, "FK_MoodId", "MoodId",
                                                                                            genre, "MoodId");
            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Creates the FK reference between media items and media types
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaTypeForeignKeysNatively(NHibernate.Cfg.Configuration cfg)
        {
            // The DEFAULT constraint is added first because ON DELETE SET DEFAULT writes the
            // column default into MediaItem.MediaTypeId when the referenced media type is deleted.
            // The fixed Guid below is that default.
            StringBuilder addDefaultMediaTypeConstraintCommand = new StringBuilder();
            addDefaultMediaTypeConstraintCommand.Append("ALTER TABLE MediaItem ");
            addDefaultMediaTypeConstraintCommand.Append("ADD CONSTRAINT DF_MediaType ");
            addDefaultMediaTypeConstraintCommand.Append("DEFAULT '00000000-0000-0000-0000-000000010000' ");
            addDefaultMediaTypeConstraintCommand.Append("FOR MediaTypeId");

            StringBuilder addMediaTypeConstraintCommand = new StringBuilder();
            addMediaTypeConstraintCommand.Append("ALTER TABLE MediaItem ");
            addMediaTypeConstraintCommand.Append("ADD CONSTRAINT FK_MediaType ");
            addMediaTypeConstraintCommand.Append("FOREIGN KEY (MediaTypeId) ");
            addMediaTypeConstraintCommand.Append("REFERENCES MediaType(MediaTypeId) ");
            addMediaTypeConstraintCommand.Append("ON DELETE SET DEFAULT");

            // Builds a separate session factory and uses its session's raw connection. Both ALTER
            // statements run on the same command, in order, without a transaction of their own.
            var factory = cfg.BuildSessionFactory();
            using (var session = factory.OpenSession())
            {
                var con = session.Connection;
                var dbComm = con.CreateCommand();
                dbComm.CommandText = addDefaultMediaTypeConstraintCommand.ToString();
                dbComm.ExecuteNonQuery();

                dbComm.CommandText = addMediaTypeConstraintCommand.ToString();
                dbComm.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the FK reference between clockwheel line items and categories
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateCategoryForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var clockWheelLineItemMapping = cfg.GetClassMapping(typeof(ClockwheelLineItem));
            var categoryMapping = cfg.GetClassMapping(typeof(CategoryRow));

            // ClockwheelLineItem.CategoryId references CategoryRow.CategoryId, so deleting a
            // category cascades to the line items that draw from it.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(clockWheelLineItemMapping, "FK_ClockWheelCategoryId", "CategoryId",
                                                                                        categoryMapping, "CategoryId");

            fKey.CascadeDeleteEnabled = true;
        }

        private static void CreateCategoryForeignKeysNatively(NHibernate.Cfg.Configuration cfg)
        {
            StringBuilder addMediaTypeConstraintCommand = new StringBuilder();
            addMediaTypeConstraintCommand.Append("ALTER TABLE Category ");
            addMediaTypeConstraintCommand.Append("ADD CONSTRAINT FK_ParentCategory ");
            addMediaTypeConstraintCommand.Append("FOREIGN KEY (ParentCategoryId) ");
            addMediaTypeConstraintCommand.Append("REFERENCES Category(CategoryId) ");

            var factory = cfg.BuildSessionFactory();
            using (var session = factory.OpenSession())
            {
                var con = session.Connection;
                var dbComm = con.CreateCommand();
                dbComm.CommandText = addMediaTypeConstraintCommand.ToString();
                dbComm.ExecuteNonQuery();
            }

            throw new NotSupportedException("Sorry, you have to fix CASCADE DELETES first before setting this up!");
        }

        /// <summary>
        /// Creates the FK reference between clockwheel line items and separation rules
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateSepartionRuleForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var clockWheelLineItemMapping = cfg.GetClassMapping(typeof(ClockwheelLineItem));
            var separationRuleMapping = cfg.GetClassMapping(typeof(SeparationRule));

            // Also on ClockwheelLineItem: SeparationRuleId references
            // SeparationRule.SeparationRuleId, so deleting a rule cascades to the line items that
            // use it.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(clockWheelLineItemMapping, "FK_SeparationRuleId", "SeparationRuleId",
                                                                                        separationRuleMapping, "SeparationRuleId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (StationMediaItem:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaItemStationStateForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var stationMediaItemMapping = cfg.GetClassMapping(typeof(MediaItemStationState));
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItem));

            // MediaItemStationState.MediaItemId references MediaItem.MediaItemId. On SQL Server,
            // this table's primary key is rebuilt as clustered after the export.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(stationMediaItemMapping, "FK_MediaItemStationStateId", "MediaItemId",
                                                                                        mediaItemMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (QueueItem:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateQueueForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var queueItemMapping = cfg.GetClassMapping(typeof(QueueItem));
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItem));

            // QueueItem.MediaItemId references MediaItem.MediaItemId, so deleting a media item
            // removes its queue entries.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(queueItemMapping, "FK_MediaItemId", "MediaItemId",
                                                                                        mediaItemMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (MediaItemMoodRow:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaItemMoodForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItemMoodRow));
            var itemGenreMapping = cfg.GetClassMapping(typeof(MediaItem));

            // MediaItemMoodRow.MediaItemId references MediaItem.MediaItemId, so a media item's
            // mood links are deleted along with it.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaItemMapping, "FK_MediaItemMood", "MediaItemId",
                                                                                        itemGenreMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (MediaItemAudioSetting:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaItemAudioSettingsForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaItemAudioMapping = cfg.GetClassMapping(typeof(MediaItemAudioSetting));
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItem));

            // MediaItemAudioSetting.MediaItemId references MediaItem.MediaItemId, so a media
            // item's audio settings are deleted along with it.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaItemAudioMapping, "FK_MediaItemAudioSetting", "MediaItemId",
                                                                                        mediaItemMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (MediaItemGenre:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaItemGenreForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaItemGenreMapping = cfg.GetClassMapping(typeof(MediaItemGenreRow));
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItem));

            // MediaItemGenreRow.MediaItemId references MediaItem.MediaItemId, so a media item's
            // genre links are deleted along with it.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaItemGenreMapping, "FK_MediaItemGenre", "MediaItemId",
                                                                                        mediaItemMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Establishes a foreign key relatonship that is missing from the configuration xmls (PlaylistCategoryitemRow:MediaItem)
        /// </summary>
        /// <param name="cfg"></param>
        private static void CreateMediaItemCategoryForeignKeys(NHibernate.Cfg.Configuration cfg)
        {
            var mediaCategoryMapping = cfg.GetClassMapping(typeof(PlaylistCategoryItemRow));
            var mediaItemMapping = cfg.GetClassMapping(typeof(MediaItem));

            // PlaylistCategoryItemRow.MediaItemId references MediaItem.MediaItemId, so deleting a
            // media item also removes it from playlists.
            ForeignKey fKey = NHMappingHelper.AddForeignKey(mediaCategoryMapping, "FK_MediaItemCategory", "MediaItemId",
                                                                                        mediaItemMapping, "MediaItemId");

            fKey.CascadeDeleteEnabled = true;
        }

        /// <summary>
        /// Persists system entities to the database
        /// </summary>
        /// <param name="sessionFactory"></param>
        /// <param name="entities"></param>
        private static void PersistsSystemEntities(ISessionFactory sessionFactory, IEnumerable<object> entities)
        {
            // A stateless session sends each Insert straight to the database. All items of one
            // collection share one transaction, so a failed insert rolls back only that
            // collection. An empty collection commits nothing.
            using (var tempSession = sessionFactory.OpenStatelessSession())
            {
                using (var transaction = tempSession.BeginTransaction())
                {
                    foreach (var item in entities)
                    {
                        tempSession.Insert(item);
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Finds the categoryId for a particular type of music playlist
        /// </summary>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        private static Guid FindCategoryId(string typeCode = "MUS")
        {
            // Single throws if no default media type has the code, or if more than one does. The
            // category chosen is the one whose Data is a MediaType with that type's id, and it
            // must also be unique.
            var musicType = EntityDefaults.MediaTypes.Where(i => i.TypeCode == typeCode).Single();
            var singleCategory = EntityDefaults.Categories.Where(x => x.Data is MediaType && (x.Data as MediaType).MediaTypeId == musicType.MediaTypeId).Single();
            return singleCategory.Category.CategoryId;
        }

        /// <summary>
        /// Gets the name of the database from the connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private static string DatabaseName(string connectionString)
        {
            var databaseName = string.Empty;
            // Three patterns are tried in order: Initial Catalog, then an .sdf file name after a
            // backslash, then Database=. Each captures only word characters; for example,
            // "Database=Media-Live" yields Media. With no match, the result is an empty string.
            var regex = new Regex(@"Initial Catalog\s*=\s*(?<databaseName>\w+);?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var regexSqlCE = new Regex(@"\\(?<databaseName>\w+).sdf", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var regexSqlAzure = new Regex(@"Database=(?<databaseName>\w+);?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (regex.IsMatch(connectionString))
            {
                databaseName = regex.Match(connectionString).Groups["databaseName"].Value;
            }
            else if (regexSqlCE.IsMatch(connectionString))
            {
                databaseName = regexSqlCE.Match(connectionString).Groups["databaseName"].Value;
            }
            else if (regexSqlAzure.IsMatch(connectionString))
            {
                databaseName = regexSqlAzure.Match(connectionString).Groups["databaseName"].Value;
            }

            return databaseName;
        }

        /// <summary>
        /// Provides a connection to Master database
        /// </summary>
        /// <param name="connectionstring"></param>
        /// <returns></returns>
        private static SqlConnection MasterDatabase(string connectionstring)
        {
            SqlConnection returnConnection = null;

            var databaseName = DatabaseName(connectionstring);

            // Only the catalog value is replaced with MASTER; the rest of the string is kept.
            var builder = new SqlConnectionStringBuilder(connectionstring);
            builder.InitialCatalog = "MASTER";
            connectionstring = builder.ConnectionString;

            // The connection is returned unopened. The caller opens it and disposes it, as the
            // using blocks in this class do.
            returnConnection = new SqlConnection(connectionstring);

            return returnConnection;
        }

        /// <summary>
        /// Loads a resource as a string
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private static string LoadResource(string resourceName)
        {
            Assembly resourceAssembly = Assembly.GetExecutingAssembly();
            string resourceString;

            // If no resource has this exact name, GetManifestResourceStream returns null and the
            // StreamReader constructor throws.
            using (Stream resourceStream = resourceAssembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader resourceReader = new StreamReader(resourceStream))
                {
                    resourceString = resourceReader.ReadToEnd();
                }
            }

            return resourceString;
        }

        /// <summary>
        /// Runs a whole script as one text command over the connection of a newly built session
        /// factory. ADO.NET sends the text as a single batch, so the script cannot contain GO
        /// separators. ExecuteNonQuery returns -1 for statements that affect no rows, such as
        /// CREATE PROCEDURE or CREATE TRIGGER, and that is the only case reported as success.
        /// </summary>
        private static bool ExecuteSqlString(NHibernate.Cfg.Configuration cfg, string sqlString)
        {
            bool success = false;

            var factory = cfg.BuildSessionFactory();
            using (var session = factory.OpenSession())
            {
                var connection = session.Connection;
                var createUpdatePlayedStateSp = connection.CreateCommand();
                createUpdatePlayedStateSp.CommandType = CommandType.Text;

                createUpdatePlayedStateSp.CommandText = sqlString;

                // Enlist ties the command to the session's transaction object before execution. No
                // transaction is begun or committed in this method.
                session.Transaction.Enlist(createUpdatePlayedStateSp);
                var result = createUpdatePlayedStateSp.ExecuteNonQuery();

                success = (result == -1);
            }

            return success;
        }

        /// <summary>
        /// Creates a common GUID for a playlist folder for a StationId 
        /// </summary>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public static Guid GenerateStationFolderId(int stationId)
        {
            // Example: station 42 gives 00000000-0000-0000-AAAA-000000000042. Twelve digits hold
            // every non-negative int. A negative id puts a minus sign into the last group, and the
            // Guid constructor then throws FormatException.
            return new Guid(String.Format("00000000-0000-0000-AAAA-{0}", stationId.ToString(CultureInfo.InvariantCulture).PadLeft(12, '0')));
        }

        private static bool LoginExists(NHibernate.Cfg.Configuration configuration, string loginName)
        {
            bool exists = false;
            int count = 0;
            using (SqlConnection databaseCon = MasterDatabase(configuration.Properties["connection.connection_string"]))
            {
                // Checks sys.sql_logins on master, which lists SQL-authentication logins. The name
                // is passed as a parameter, and any non-zero count means the login exists.
                SqlCommand loginExists = new SqlCommand("SELECT count(*) FROM sys.sql_logins where name = @loginName", databaseCon);
                loginExists.Parameters.AddWithValue("@loginName", (object)loginName ?? DBNull.Value);

                databaseCon.Open();

                count = (int)loginExists.ExecuteScalar();

                databaseCon.Close();
            }

            exists = (count == 0) ? false : true;

            return exists;
        }

        private static void CreateLogin(NHibernate.Cfg.Configuration configuration, string loginName, string password = "<LOGIN_PASSWORD>")
        {
            using (SqlConnection databaseCon = MasterDatabase(configuration.Properties["connection.connection_string"]))
            {
                // The login name goes inside brackets and the password inside single quotes.
                // Closing brackets and single quotes are doubled so they stay within those
                // delimiters.
                SqlCommand createLogin = new SqlCommand(String.Format(CultureInfo.InvariantCulture, "CREATE LOGIN [{0}] WITH password='{1}'", (loginName ?? string.Empty).Replace("]", "]]"), (password ?? string.Empty).Replace("'", "''")), databaseCon);

                databaseCon.Open();

                createLogin.ExecuteNonQuery();

                databaseCon.Close();
            }
        }

        private static bool RoleExists(NHibernate.Cfg.Configuration configuration, string roleName)
        {
            bool exists = false;
            int count = 0;
            using (SqlConnection databaseCon = new SqlConnection(configuration.Properties["connection.connection_string"]))
            {
                // Runs against the application database and counts rows in
                // sys.database_role_members whose role is named roleName. The result is the number
                // of members in that role, so a role that has no members gives zero.
                string query = "SELECT COUNT(*) FROM sys.database_role_members drm JOIN sys.database_principals rp ON (drm.role_principal_id = rp.principal_id) JOIN sys.database_principals mp ON (drm.member_principal_id = mp.principal_id) WHERE rp.Name = @roleName";
                    
                SqlCommand roleExists = new SqlCommand(query, databaseCon);
                roleExists.Parameters.AddWithValue("@roleName", (object)roleName ?? DBNull.Value);

                databaseCon.Open();

                count = (int)roleExists.ExecuteScalar();

                databaseCon.Close();
            }

            exists = (count == 0) ? false : true;

            return exists;
        }

        /// <summary>
        /// Creates db_executor and grants it EXECUTE on the whole database. The two commands run in
        /// order on one connection, because the grant needs the role to exist.
        /// </summary>
        private static void CreateRole(NHibernate.Cfg.Configuration configuration)
        {
            using (SqlConnection databaseCon = new SqlConnection(configuration.Properties["connection.connection_string"]))
            {
                SqlCommand createRole = new SqlCommand("CREATE ROLE db_executor", databaseCon);
                SqlCommand grantRole = new SqlCommand("GRANT EXECUTE TO db_executor", databaseCon);

                databaseCon.Open();

                createRole.ExecuteNonQuery();
                grantRole.ExecuteNonQuery();

                databaseCon.Close();
            }
        }

        /// <summary>
        /// Resolves the appropriate database client to interact with
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static DatabaseClient ResolveDatabaseClient(NHibernate.Cfg.Configuration config)
        {
            // Any driver string other than the two SQL Server drivers or the Compact driver stays
            // Unknown. Matching is exact and case-sensitive.
            var databaseClient = DatabaseClient.Unknown;

            var driverClass = config.Properties["connection.driver_class"];
            if (driverClass == "NHibernate.Driver.SqlClientDriver" || driverClass == "NHibernate.SqlAzure.SqlAzureClientDriver, NHibernate.SqlAzure")
            {
                databaseClient = DatabaseClient.Sql2008;
            }
            else if (driverClass == "NHibernate.Driver.SqlServerCeDriver")
            {
                databaseClient = DatabaseClient.SqlCE;
            }

            return databaseClient;
        }

        /// <summary>
        /// Determines if this is a local-express database
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static bool IsLocalSqlDatabase(NHibernate.Cfg.Configuration config)
        {
            bool returnValue = false;

            var connectionstring = config.Properties["connection.connection_string"];
            
            var builder = new SqlConnectionStringBuilder(connectionstring);

            // Lower-casing makes the test case-insensitive, so both .\SQLEXPRESS and
            // host\SqlExpress count as local Express.
            returnValue = builder.DataSource.ToLower().Contains("sqlexpress");

            return returnValue;
        }

        private static void CreateMediaItemStationStateClusterdPrimaryKey(NHibernate.Cfg.Configuration config)
        {
            // The script reads MediaItemStationState's current primary key name from the catalog
            // views. It drops that key through dynamic SQL, because ALTER TABLE cannot take a
            // constraint name from a variable, and then adds PK_MediaItemStationState clustered on
            // MediaItemId and then StationReferenceId. If the table has no primary key, @pkName
            // stays empty and the drop statement has no name to use.
            string sql = @"declare @pkName varchar(100) = '';

                                        select distinct
                                            @pkName = sys.indexes.name
                                        from sys.objects
                                            inner join sys.indexes
                                                on sys.objects.object_id = sys.indexes.object_id
                                            inner join sys.index_columns
                                                on sys.indexes.object_id = sys.index_columns.object_id
                                                and sys.indexes.index_id = sys.index_columns.index_id
                                            inner join sys.columns
                                                on sys.columns.object_id = sys.index_columns.object_id
                                                and sys.columns.column_id = sys.index_columns.column_id
                                            inner join sys.types
                                                on sys.types.system_type_id = sys.columns.system_type_id
                                        where sys.objects.type = 'U'
                                            and sys.indexes.is_primary_key = 1
                                            and sys.objects.name = 'MediaItemStationState'

                                        declare @pkStatementToExecute nvarchar(max) = 'alter table MediaItemStationState drop constraint ' + @pkName;
                                        exec sp_executesql @statement = @pkStatementToExecute;

                                        alter table MediaItemStationState
                                            add constraint PK_MediaItemStationState
                                                primary key clustered (MediaItemId, StationReferenceId)";

            // All three steps run as one batch on the raw session connection of a newly built
            // factory.
            var factory = config.BuildSessionFactory();
            using (var session = factory.OpenSession())
            {
                var con = session.Connection;
                var dbComm = con.CreateCommand();
                dbComm.CommandText = sql;
                dbComm.ExecuteNonQuery();
            }
        }

        private static void CreateClusteredIndex(NHibernate.Cfg.Configuration config, string tableName, string indexName, params string[] field)
        {
            // Example: ("Task", "IDX_Task_StationReferenceId_TaskId", "StationReferenceId",
            // "TaskId") becomes "create clustered index IDX_Task_StationReferenceId_TaskId on Task
            // (StationReferenceId asc, TaskId asc)". Columns keep the order given, and an empty
            // column list yields "()", which SQL Server rejects.
            string sql = "create clustered index {0} on {1} ({2}) ";
            string fields = string.Empty;

            var columns = field.Select(x => string.Format(CultureInfo.InvariantCulture, "{0} asc", x)).ToArray();
            fields = string.Join(", ", columns);

            sql = string.Format(CultureInfo.InvariantCulture, sql, indexName, tableName, fields);

            // Builds a new session factory for each index and runs the statement on its session's
            // raw connection.
            using (var session = config.BuildSessionFactory().OpenSession())
            {
                var con = session.Connection;
                var dbComm = con.CreateCommand();
                dbComm.CommandText = sql;
                dbComm.ExecuteNonQuery();
            }
        }
    }
}
