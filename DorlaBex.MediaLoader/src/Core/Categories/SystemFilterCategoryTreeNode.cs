/*
 * Tree node for a system filter category that has media items; it adds nothing to
 * CategoryTreeNodeWithMediaItems beyond the constructor.
 */
namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class SystemFilterCategoryTreeNode : CategoryTreeNodeWithMediaItems
    {
        public SystemFilterCategoryTreeNode(DorlaBex.MediaLoader.Contracts.ICategoryWithMediaItems category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children)
            : base(category,children)
        {
        }
    }
}
