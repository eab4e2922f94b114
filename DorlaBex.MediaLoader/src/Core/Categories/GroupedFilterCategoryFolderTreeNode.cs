/*
 * Folder node for grouped filter categories, marked with its own attribute; construction passes
 * category and children straight to CategoryTreeNode.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    [GroupedFilterCategoryFolderTreeNodeAttribute]
    internal class GroupedFilterCategoryFolderTreeNode : CategoryTreeNode
    {
        public GroupedFilterCategoryFolderTreeNode(ICategoryReadOnly category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children)
            : base(category, children)
        {
        }
    }
}
