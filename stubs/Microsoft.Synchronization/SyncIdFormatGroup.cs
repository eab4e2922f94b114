// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// The formats of the ids a provider uses. Named by the sync service as a known type; nothing
    /// in this project reads it, so the carrier holds no values.
    /// </summary>
    [DataContract]
    public class SyncIdFormatGroup
    {
    }
}
