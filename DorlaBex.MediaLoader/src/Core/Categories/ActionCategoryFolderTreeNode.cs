/*
 * Wraps a read-only category and its child nodes as a tree node, adding nothing beyond the
 * CategoryTreeNode constructor.
 */
namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class ActionCategoryFolderTreeNode : CategoryTreeNode
    {
        public ActionCategoryFolderTreeNode(DorlaBex.MediaLoader.Contracts.ICategoryReadOnly category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children)
            : base(category, children)
        {

        }
    }
}
