/*
 * Handles returned by asynchronous operations: a token source for cancelling, a progress object
 * and, in the generic form, the resulting items.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System.Collections.Generic;
    using System.Threading;

    using DorlaBex.MediaLoader.Core;

    internal interface IAsyncHandles
    {
        CancellationTokenSource TokenSource { get; }

        SimpleProgress Progress { get; }
    }

    internal interface IAsyncHandlesWithItems<T> : IAsyncHandles
    {
        IEnumerable<T> Items { get; }
    }
}
