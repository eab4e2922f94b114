/*
 * Combines the renaming and deletion of a modifiable node with read access to the media items of
 * its category.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;

    internal class CategoryTreeNodeWithMediaItemsModifiable : CategoryTreeNodeModifiable, ICategoryTreeNodeWithMediaItems
    {
        /// <summary>
        /// The same category is also passed to the base constructor, which stores it as
        /// ICategoryReadOnly. This field keeps its media-item type.
        /// </summary>
        private ICategoryWithMediaItems categoryWithMediaItems;

        public CategoryTreeNodeWithMediaItemsModifiable(ICategoryManagerAdvanced categoryManager, ICategoryWithMediaItems categoryWithMediaItems, IEnumerable<CategoryTreeNode> children) : 
            base(categoryManager, categoryWithMediaItems, children)
        {
            this.categoryWithMediaItems = categoryWithMediaItems;
        }

        public IEnumerable<IMediaItemReadOnly> MediaItems
        {
            // The items are read from the category on every access.
            get { return categoryWithMediaItems.MediaItems; }
        }
    }
}
