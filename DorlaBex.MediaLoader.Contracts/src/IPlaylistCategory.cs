/*
 * Category that is also an ordered media list, adding sorting by a field and reversal.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IPlaylistCategory : ICategoryReadOnly, IOrderedMediaItemList
    {
        IEnumerable<IOrderedMediaItem> Items { get; }

        void SortBy(SortField sortField);

        void Reverse();
    }
}
