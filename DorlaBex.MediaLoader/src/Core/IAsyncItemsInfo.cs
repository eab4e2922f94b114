/*
 * Asynchronous operation info that also exposes a sequence of items of type T.
 */
namespace DorlaBex.MediaLoader.Core
{
    # region Using Directives

    using System.Collections.Generic;

    # endregion

    public interface IAsyncItemsInfo<T> : IAsyncOperationInfo
    {
        # region Public Properties

        IEnumerable<T> Items { get; }

        # endregion
    }
}
