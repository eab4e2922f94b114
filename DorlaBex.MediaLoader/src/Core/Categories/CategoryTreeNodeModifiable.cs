/*
 * Adds renaming and deletion to a tree node by passing the node's category to the category
 * manager.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;

    internal class CategoryTreeNodeModifiable : CategoryTreeNode, ICategoryTreeNodeModifiable
    {
        private readonly ICategoryManagerAdvanced _categoryManager;

        protected ICategoryManagerAdvanced CategoryManager
        {
            get
            {
                return _categoryManager;
            }
        }

        public CategoryTreeNodeModifiable(ICategoryManagerAdvanced categoryManager, ICategoryReadOnly category, IEnumerable<CategoryTreeNode> children)
            : base(category, children)
        {
            _categoryManager = categoryManager;
        }

        /// <summary>
        /// The name is trimmed before the check, so "  Rock " is tested as "Rock", and a null name
        /// throws from Trim.
        /// </summary>
        public bool CanRename(string newName)
        {
            return _categoryManager.CanRenameCategory(Category, newName.Trim());
        }

        public void Rename(string newName)
        {
            _categoryManager.RenameCategory(Category, newName.Trim());
        }

        /// <summary>
        /// Deletes the entity from the persistence.
        /// </summary>
        public void Delete()
        {
            // Children returns a copy, so a child that removes itself from this node during its
            // own Delete does not disturb this loop. Children that are not modifiable are skipped
            // and are not deleted.
            var modifiableChildren = Children.Where(x => x is ICategoryTreeNodeModifiable).Cast<ICategoryTreeNodeModifiable>();
            foreach (var modifiableChild in modifiableChildren)
                modifiableChild.Delete();

            // Descendants are deleted before this category, and the node leaves its parent's set
            // only after the manager call returns.
            _categoryManager.DeleteCategory(Category);

            var nodeParent = Parent as CategoryTreeNode;
            if (nodeParent != null)
                nodeParent.RemoveChild(this);
        }
    }
}
