/*
 * Restricts the tree view-model to grouped filter category nodes under a grouped filter folder
 * root, with subclasses supplying their selected items.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Collections;
    using DorlaBex.MediaLoader.Contracts;

    public abstract class GroupedFilterCategoryViewModel : CategoryTreeNodeViewModel
    {
        protected GroupedFilterCategoryViewModel(ICategoryTreeNode groupedFilterCategoryTreeNode, GroupedFilterCategoryFolderRootViewModel parent)
            : base(groupedFilterCategoryTreeNode, parent)
        {
            // The base constructor runs first, so the child list and event subscription already
            // exist when a wrong category type throws.
            if (groupedFilterCategoryTreeNode.Category.CategoryType != CategoryType.GroupedFilterCategory)
            {
                throw new ArgumentOutOfRangeException("groupedFilterCategoryTreeNode", "only CategoryTreeNodes with GroupedFilter categories accepted");
            }
        }

        public abstract IList SelectedItems
        {
            get;
            protected set;
        }
    }
}
