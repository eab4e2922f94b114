/*
 * Wraps an ICategoryTreeNode in a CategoryTreeNodeViewModel and adds no behavior of its own.
 */
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SystemFilterCategoryFolderRootViewModel  : CategoryTreeNodeViewModel
    {
        /// <summary>
        /// Always passes null as the base constructor's second argument.
        /// </summary>
        public SystemFilterCategoryFolderRootViewModel(ICategoryTreeNode treeNode) : base(treeNode, null)
        {
        }
    }
}
