using System;
using System.ComponentModel;

using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight.Command;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Category of media items applied as a Filter with a filtered back
    /// mediaItems data set, and where the data source of media items is internal.
    /// </summary>
    public class SystemFilterCategoryViewModel : CategoryWithMediaItemsViewModel
    {
        /// <summary>
        /// The base constructor runs first and dereferences the node, so a null node fails there
        /// before these checks are reached.
        /// </summary>
        public SystemFilterCategoryViewModel(ICategoryTreeNodeWithMediaItems customFilterCategoryNode, CategoryTreeNodeViewModel parent)
            : base(customFilterCategoryNode, parent)
        {
            if (customFilterCategoryNode == null)
            {
                throw new ArgumentNullException("customFilterCategoryNode", "can not be null.");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "can not be null.");
            }
            // Only Filter categories are allowed; any other CategoryType throws even though the
            // base accepts it.
            if (customFilterCategoryNode.Category.CategoryType != DorlaBex.MediaLoader.Contracts.CategoryType.Filter)
            {
                throw new ArgumentOutOfRangeException("customFilterCategoryNode", "Only a CategoryTreeNode with a Filter CategoryType is supported");
            }
        }
    }
}
