/*
 * Basic synchronizer control: start, stop, or request a synchronization run.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    # region Using Directives


    # endregion

    public interface ISynchronizer
    {
        # region Methods

        void StartSynchronization();

        void StopSynchronization();

        void RequestSynchronization();

        # endregion
    }
}
