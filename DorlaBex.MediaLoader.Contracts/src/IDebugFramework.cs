/*
 * Debug hook with a single call that requests a synchronization.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface IDebugFramework
    {
        void RequestSynchronization();
    }
}
