/*
 * Represents a folder of custom filters. Its methods ask the category manager to create a new
 * filter or subfolder under this node's category and then attach a matching node here. Each new
 * node starts with no children. Attaching it sets its parent and raises ChildrenChanged.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;

    internal class CustomFilterCategoryFolderTreeNode : CategoryTreeNodeModifiable, ICustomFilterCategoryFolderTreeNode
    {
        public CustomFilterCategoryFolderTreeNode(ICategoryManagerAdvanced categoryManager, ICategoryReadOnly category, IEnumerable<CategoryTreeNode> children)
            : base(categoryManager, category, children)
        {
        }

        public ICustomFilterCategoryTreeNodeModifiable CreateCustomFilter(string name)
        {
            var cfcat = CategoryManager.CreateCustomFilter(name, Category);
            // A null result from the manager means nothing was created. No node is built and the
            // caller gets null.
            if (cfcat != null)
            {
                var cfctmodifiable = new CustomFilterCategoryTreeNode(CategoryManager, cfcat, Enumerable.Empty<CategoryTreeNode>()
                    );
                AddChild(cfctmodifiable);
                return cfctmodifiable;
            }
            return null;
        }

        public ICustomFilterCategoryFolderTreeNodeModifiable CreateFolder(string name)
        {
            var cat = CategoryManager.CreateFolder(name, Category);
            // The same rule applies as for filters: a null from the manager returns null and
            // leaves the children unchanged.
            if (cat != null)
            {
                var cffctmodifiable = new CustomFilterCategoryFolderTreeNodeModifiable(CategoryManager, cat, Enumerable.Empty<CategoryTreeNode>()
                    );
                AddChild(cffctmodifiable);
                return cffctmodifiable;
            }
            return null;
        }
    }
}
