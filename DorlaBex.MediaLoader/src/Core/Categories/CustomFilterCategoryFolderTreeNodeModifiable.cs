/*
 * Folder node in the custom filter tree that can grow new children. Each create method asks the
 * shared category manager to create the category under this node's category. A non-null result is
 * wrapped in a new childless node, attached through AddChild and returned. A null result from the
 * manager returns null and leaves the tree unchanged.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class CustomFilterCategoryFolderTreeNodeModifiable : CategoryTreeNodeModifiable, ICustomFilterCategoryFolderTreeNodeModifiable
    {
        public CustomFilterCategoryFolderTreeNodeModifiable(ICategoryManagerAdvanced categoryManager, ICategoryReadOnly category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children)
            : base(categoryManager, category, children)
        {
        }
        #region ICustomFilterCategoryFolderTreeNodeModifiable Members

        public ICustomFilterCategoryTreeNodeModifiable CreateCustomFilter(string name)
        {
            var result = this.CategoryManager.CreateCustomFilter(name, this.Category);
            if (result != null)
            {
                var node = new CustomFilterCategoryTreeNode(this.CategoryManager, result, Enumerable.Empty<CategoryTreeNode>());
                this.AddChild(node);
                return node;
            }

            return null;
        }

        public ICustomFilterCategoryFolderTreeNodeModifiable CreateFolder(string name)
        {
            var result = this.CategoryManager.CreateFolder(name, this.Category);
            if (result != null)
            {
                // The new folder gets the same category manager, so it can in turn create its own
                // filters and nested folders.
                var node = new CustomFilterCategoryFolderTreeNodeModifiable(this.CategoryManager, result, Enumerable.Empty<CategoryTreeNode>());
                AddChild(node);
                return node;
            }

            return null;
        }

        #endregion
    }
}
