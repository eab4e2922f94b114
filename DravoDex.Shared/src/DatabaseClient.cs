namespace DravoDex.Shared.Utilities
{
    /// <summary>
    /// The kind of database an NHibernate configuration's driver talks to.
    /// </summary>
    public enum DatabaseClient
    {
        Unknown,
        Sql2008,
        SqlCE
    }
}
