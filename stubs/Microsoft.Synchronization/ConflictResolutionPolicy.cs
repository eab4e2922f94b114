// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses: a serializable data contract that the sync service sends over WCF.
using System.Runtime.Serialization;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Which side wins when both changed the same item.
    /// </summary>
    [DataContract]
    public enum ConflictResolutionPolicy
    {
        [EnumMember]
        ApplicationDefined,

        [EnumMember]
        DestinationWins,

        [EnumMember]
        SourceWins
    }
}
