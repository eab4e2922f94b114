// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file is the connection to a database file, a wrapper around SqliteConnection.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to a database file, opened with a SQL CE connection string. Like SQL CE it
    /// does not create a missing file and it enforces foreign keys; SQLite's errors come out as
    /// <see cref="SqlCeException"/>.
    /// </summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private readonly SqliteConnection inner = new SqliteConnection();
        private string connectionString = string.Empty;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return inner; }
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? string.Empty;
                inner.ConnectionString = SqlCeConnectionString.ToSqlite(connectionString);
            }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return SqlCeConnectionString.FilePath(connectionString); }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        public override void Open()
        {
            string path = DataSource;
            if (!File.Exists(path))
            {
                throw new SqlCeException("The database file cannot be found: " + path, SqlCeException.FileNotFound, null);
            }

            try
            {
                inner.Open();
                using (var command = inner.CreateCommand())
                {
                    // SQL CE always checks references; SQLite does so only when asked, per connection.
                    command.CommandText = "PRAGMA foreign_keys = ON;";
                    command.ExecuteNonQuery();
                }
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override void Close()
        {
            inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("A database file connection cannot change its database.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            try
            {
                // SQLite takes only its default, ReadCommitted or Serializable.
                SqliteTransaction transaction = isolationLevel == IsolationLevel.Unspecified
                    ? inner.BeginTransaction()
                    : inner.BeginTransaction(isolationLevel == IsolationLevel.ReadCommitted ? IsolationLevel.ReadCommitted : IsolationLevel.Serializable);
                return new SqlCeTransaction(this, transaction);
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
