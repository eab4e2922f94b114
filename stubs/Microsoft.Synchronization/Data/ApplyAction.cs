// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), with only the members
// this project uses.
namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// What to do with a change that clashed.
    /// </summary>
    public enum ApplyAction
    {
        /// <summary>Skip the change.</summary>
        Continue,

        /// <summary>Write the source's row over the destination's, whatever is there.</summary>
        RetryWithForceWrite
    }
}
