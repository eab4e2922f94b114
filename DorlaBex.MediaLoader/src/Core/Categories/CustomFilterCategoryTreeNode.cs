/*
 * Custom filter node that carries media items and can create child custom filters.
 * CreateCustomFilter asks the shared category manager for a new filter beneath this node's
 * category. A non-null result becomes a new childless CustomFilterCategoryTreeNode, which is
 * attached through AddChild and returned. A null result returns null without touching the tree.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class CustomFilterCategoryTreeNode : CategoryTreeNodeWithMediaItemsModifiable, ICustomFilterCategoryTreeNodeModifiable
    {
        public CustomFilterCategoryTreeNode(ICategoryManagerAdvanced categoryManager, ICategoryWithMediaItems categoryWithMediaItems,System.Collections.Generic.IEnumerable<CategoryTreeNode> children) 
            :base(categoryManager, categoryWithMediaItems, children)
        {
        }

        #region ICustomFilterCategoryTreeNodeModifiable Members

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

        #endregion
    }
}
