/*
 * Tree node for an action category; the constructor only narrows the accepted category type and
 * hands category and children to CategoryTreeNode.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class ActionCategoryTreeNode : CategoryTreeNode
    {
        public ActionCategoryTreeNode(IActionCategory category, System.Collections.Generic.IEnumerable<CategoryTreeNode> children) 
            :base(category,children)
        {
        }
    }
}
