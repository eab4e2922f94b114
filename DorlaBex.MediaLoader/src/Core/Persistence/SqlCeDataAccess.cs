using System.Globalization;
using NHibernate.Cfg;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Builds the NHibernate configuration for the local database file of one station. The file
    /// keeps its SQL Server Compact name and NHibernate's SQL Server Compact driver, whose
    /// System.Data.SqlServerCe hands on to a SQLite database, spoken to in the SQLite dialect.
    /// </summary>
    public static class SqlCeDataAccess
    {
        /// <summary>
        /// Reads the configuration from configFile when one is given, otherwise uses the SQL Server
        /// Compact driver and the SQLite dialect with the model's mappings; either way the
        /// connection points at databaseFile. The SQLite file carries no password (Debian's SQLite
        /// has no encryption), so stationId and crypto, which gave the SQL Server Compact
        /// password, are not used.
        /// </summary>
        public static Configuration ResolveConfiguration(string configFile, string databaseFile, int stationId, ICryptographyUtilities crypto)
        {
            var cfg = new Configuration();

            if (!string.IsNullOrEmpty(configFile))
            {
                cfg.Configure(configFile);
            }
            else
            {
                cfg.SetProperty(Environment.Dialect, "NHibernate.Dialect.SQLiteDialect");
                cfg.SetProperty(Environment.ConnectionDriver, "NHibernate.Driver.SqlServerCeDriver");
                cfg.SetProperty(Environment.SqlExceptionConverter, typeof(SqlCeExceptionConverter).AssemblyQualifiedName);
                cfg.AddAssembly(typeof(global::MediaLoader.Model.MediaItem).Assembly);
            }

            cfg.SetProperty(
                Environment.ConnectionString,
                string.Format(CultureInfo.InvariantCulture, "Data Source={0};BinaryGUID=False", databaseFile));

            return cfg;
        }
    }
}
