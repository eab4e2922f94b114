/*
 * Adds to the async handles the items an operation yields, taken either from a plain sequence or
 * from a blocking collection drained as it fills.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class AsyncHandlesWithItems<T> : AsyncHandles, IAsyncHandlesWithItems<T>
    {
        public IEnumerable<T> Items { get; private set; }

        internal AsyncHandlesWithItems(IAsyncCommandManager asyncCommandManager, IEnumerable<T> items)
            : base(asyncCommandManager)
        {
            // Create consumable collection from worker and sequence of items.
            Items = items;
        }

        internal AsyncHandlesWithItems(IAsyncCommandManager asyncCommandManager, BlockingCollection<T> items)
            : base(asyncCommandManager)
        {
            // TokenSource already exists because the base constructor runs first; cancelling it
            // ends this enumeration with an OperationCanceledException.
            this.Items = items.GetConsumingEnumerable(TokenSource.Token);
        }
    }
}
