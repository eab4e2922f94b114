/*
 * Exposes a grouped filter category as a tree node, forwarding the group values and per-value item
 * lookups to the category it wraps.
 */
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class GroupedFilterCategoryTreeNode<T> : CategoryTreeNode, IGroupedFilterCategoryTreeNode<T>
    {
        /// <summary>
        /// Typed reference to the same category passed to the base constructor, needed by the
        /// generic grouping members.
        /// </summary>
        private IGroupedFilterCategory<T> groupedFilterCategory;
        public GroupedFilterCategoryTreeNode(IGroupedFilterCategory<T> category, IEnumerable<CategoryTreeNode> children) : base(category, children)
        {
            this.groupedFilterCategory = category;
        }

        #region IGroupedFilterCategoryTreeNode<T> Members

        public IEnumerable<IMediaItemReadOnly> MediaItems
        {
            // A grouped node has no flat item list, so reading MediaItems always throws; callers
            // must go through GroupByValues and GetItemsForGroupByValue.
            get { throw new System.NotSupportedException(); }
        }

        public IEnumerable<T> GroupByValues
        {
            get { return this.groupedFilterCategory.GroupByValues; }
        }

        public IEnumerable<IMediaItemReadOnly> GetItemsForGroupByValue(T groupByValue)
        {
            return this.groupedFilterCategory.GetItemsForGroupByValue(groupByValue);
        }

        #endregion
    }
}
