/*
 * Wraps a category tree node as a view model, passing null as the base constructor's second
 * argument.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class ActionCategoryFolderRootViewModel : CategoryTreeNodeViewModel
    {
        public ActionCategoryFolderRootViewModel(ICategoryTreeNode treeNode) : base(treeNode, null)
        {
        }
    }
}
