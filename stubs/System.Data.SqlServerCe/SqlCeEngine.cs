// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file creates the empty database file.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates a database file from a SQL CE connection string.
    /// </summary>
    public sealed class SqlCeEngine
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates an empty database at the connection string's Data Source. As with SQL CE, the
        /// file must not exist yet and its folder must exist; any password is ignored (see
        /// <see cref="SqlCeConnectionString"/>).
        /// </summary>
        public void CreateDatabase()
        {
            string path = SqlCeConnectionString.FilePath(connectionString);
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The connection string names no Data Source.");
            }

            if (File.Exists(path))
            {
                throw new SqlCeException("The database file already exists: " + path, SqlCeException.FileAlreadyExists, null);
            }

            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(folder))
            {
                throw new SqlCeException("The path is not valid; the folder does not exist: " + folder, SqlCeException.PathNotValid, null);
            }

            try
            {
                using (var connection = new SqliteConnection(SqlCeConnectionString.ToSqlite(connectionString)))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Writes the file header, so the new file is a database and not an empty file.
                        command.CommandText = "PRAGMA user_version = 0; VACUUM;";
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }
    }
}
