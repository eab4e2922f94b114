/*
 * Describes an asynchronous operation by its progress and a handle for aborting it.
 */
namespace DorlaBex.MediaLoader.Core
{
    # region Using Directives

    using DorlaBex.MediaLoader.Contracts;

    # endregion

    public interface IAsyncOperationInfo
    {
        # region Public Properties

        IProgress Progress { get; }

        IAbortable Abortable { get; }

        # endregion
    }
}
