/*
 * Adds no state or behaviour of its own: the constructor passes the category tree node unchanged
 * to SystemFilterCategoryFolderRootViewModel.
 */
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight.Command;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class DurationRangesSystemFilterCategoryViewModel : SystemFilterCategoryFolderRootViewModel
    {
        public DurationRangesSystemFilterCategoryViewModel(ICategoryTreeNode customFilterCategoryNode)
            : base(customFilterCategoryNode)
        {
        }
    }
}
