/*
 * Builds a category tree node view model from the given node, passing null as the base
 * constructor's second argument.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class GroupedFilterCategoryFolderRootViewModel : CategoryTreeNodeViewModel
    {
        public GroupedFilterCategoryFolderRootViewModel(ICategoryTreeNode treeNode) : base(treeNode, null) { }
    }
}
