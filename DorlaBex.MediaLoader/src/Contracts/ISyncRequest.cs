/*
 * Single entry point for asking that a synchronization be run.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    internal interface ISyncRequest
    {
        void RequestSync();
    }
}
