/*
 * Wraps a category that carries media items in a tree node and exposes those items.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;

    internal class CategoryTreeNodeWithMediaItems : CategoryTreeNode, ICategoryTreeNodeWithMediaItems
    {
        /// <summary>
        /// The base class stores this same category only as ICategoryReadOnly, so this field keeps
        /// its media-item type.
        /// </summary>
        private ICategoryWithMediaItems categoryWithMediaItems;

        public CategoryTreeNodeWithMediaItems(ICategoryWithMediaItems categoryWithMediaItems, IEnumerable<CategoryTreeNode> children) : base(categoryWithMediaItems, children)
        {
            this.categoryWithMediaItems = categoryWithMediaItems;
        }

        public IEnumerable<IMediaItemReadOnly> MediaItems
        {
            // Each read goes straight to the category, so the node keeps no copy of the items.
            get { return categoryWithMediaItems.MediaItems; }
        }
    }
}
