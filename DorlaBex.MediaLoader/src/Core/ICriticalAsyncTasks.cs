/*
 * Exposes the asynchronous operations, each with progress and an abort handle, that are tracked as
 * critical.
 */
namespace DorlaBex.MediaLoader.Core
{
    # region Using Directives

    using System.Collections.Generic;

    # endregion

    public interface ICriticalAsyncTasks
    {
        # region Public Properties

        IEnumerable<IAsyncOperationInfo> AsyncOperations { get; }

        # endregion
    }
}
