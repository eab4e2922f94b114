/*
 * Asynchronous operation info tagged with its task type: database write, database sync or media
 * sync.
 */
namespace DorlaBex.MediaLoader.Core
{
    # region Using Directives


    using DorlaBex.MediaLoader.Contracts;

    # endregion

    public interface IAsyncTask : IAsyncOperationInfo
    {
        # region Public Properties

        AsyncTaskType TaskType { get; }

        # endregion
    }
}
