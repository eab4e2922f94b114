using NHibernate.Driver;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// NHibernate driver for SQLite through Mono's Mono.Data.Sqlite provider, which stands in for
    /// SQL Server Compact. Parameters are named with '@'.
    /// </summary>
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        public MonoSqliteDriver()
            : base(
                "Mono.Data.Sqlite",
                "Mono.Data.Sqlite",
                "Mono.Data.Sqlite.SqliteConnection",
                "Mono.Data.Sqlite.SqliteCommand")
        {
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        /// <summary>
        /// A SQLite connection reads one result set at a time.
        /// </summary>
        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }
    }
}
