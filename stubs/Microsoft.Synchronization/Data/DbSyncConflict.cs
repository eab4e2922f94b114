// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses.
namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// A change that could not be applied as it came.
    /// </summary>
    public class DbSyncConflict
    {
        public DbSyncConflict(DbConflictType type)
        {
            Type = type;
        }

        public DbConflictType Type { get; private set; }
    }
}
