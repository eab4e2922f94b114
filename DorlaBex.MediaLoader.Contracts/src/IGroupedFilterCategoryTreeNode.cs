using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Tree node grouping its items by value; lookups only.
    /// </summary>
    public interface IGroupedFilterCategoryTreeNode<T> : ICategoryTreeNodeWithMediaItems
    {
        IEnumerable<T> GroupByValues { get; }

        /// <summary>Not meant for changing, only for lookup</summary>
        IEnumerable<IMediaItemReadOnly> GetItemsForGroupByValue(T groupByValue);
    }
}
