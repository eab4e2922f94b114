/*
 * Folder node for system filter categories, marked with its own attribute; construction passes
 * category and children straight to CategoryTreeNode.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    [SystemFilterCategoryFolderTreeNodeAttribute]
    internal class SystemFilterCategoryFolderTreeNode : CategoryTreeNode
    {

        public SystemFilterCategoryFolderTreeNode(ICategoryReadOnly category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children)
            : base(category, children)
        {
        }
    }
}
