// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file turns a SQL CE connection string into one that Mono.Data.Sqlite accepts.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Maps a SQL CE connection string ("Data Source=path;Password=...") onto SQLite's.
    /// </summary>
    internal static class SqlCeConnectionString
    {
        /// <summary>
        /// Keys that only SQL CE knows. The password is dropped on purpose: SQL CE encrypts the
        /// file with it, plain SQLite (Debian's libsqlite3) has no encryption, and handing it to
        /// Mono.Data.Sqlite would make it call sqlite3_key, which that library does not export.
        /// The database file is therefore stored unencrypted.
        /// </summary>
        private static readonly string[] SqlCeOnlyKeys =
        {
            "password", "pwd", "ssce:database password",
            "encrypt database", "ssce:encrypt database", "encrypt", "encryption mode", "ssce:encryption mode",
            "persist security info", "mode", "file mode", "ssce:mode",
            "max database size", "ssce:max database size", "max buffer size", "ssce:max buffer size",
            "temp file directory", "ssce:temp file directory", "temp file max size", "ssce:temp file max size",
            "locale identifier", "lcid", "case sensitive", "autoshrink threshold", "flush interval",
            "default lock escalation", "default lock timeout",
        };

        /// <summary>
        /// Returns the SQLite connection string: the same Data Source file path, SQLite's own
        /// settings (such as BinaryGUID) kept, SQL CE's settings left out.
        /// </summary>
        public static string ToSqlite(string connectionString)
        {
            var source = new DbConnectionStringBuilder();
            source.ConnectionString = connectionString ?? string.Empty;

            var target = new DbConnectionStringBuilder();
            foreach (string key in source.Keys)
            {
                string name = key.Trim().ToLowerInvariant();
                if (Array.IndexOf(SqlCeOnlyKeys, name) >= 0)
                {
                    continue;
                }

                if (name == "data source" || name == "datasource")
                {
                    target["Data Source"] = source[key];
                }
                else
                {
                    target[key] = source[key];
                }
            }

            return target.ConnectionString;
        }

        /// <summary>
        /// The database file named by the connection string's Data Source.
        /// </summary>
        public static string FilePath(string connectionString)
        {
            var source = new DbConnectionStringBuilder();
            source.ConnectionString = connectionString ?? string.Empty;

            object value;
            if (source.TryGetValue("Data Source", out value) || source.TryGetValue("DataSource", out value))
            {
                return Convert.ToString(value);
            }

            return string.Empty;
        }
    }
}
