using GalaSoft.MvvmLight.Command;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Represents the view model for a root custom filter category folder tree node.
    /// </summary>
    public sealed class CustomFilterCategoryFolderRootViewModel : CategoryTreeNodeViewModel
    {
        private const string DEFAULT_NEW_FILTER_NAME = "New Filter";
        private const string DEFAULT_NEW_FOLDER_NAME = "New Folder";

        private ICustomFilterCategoryFolderTreeNode treeNode;

        /// <summary>
        /// The command for adding a new custom filter category to the folder.
        /// </summary>
        public RelayCommand AddCustomFilterCategoryCommand { get; private set; }

        /// <summary>
        /// The command for adding a new folder to the folder.
        /// </summary>
        public RelayCommand AddCustomFilterCategoryFolderCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the CustomFilterCategoryFolderRootViewModel class.
        /// </summary>
        public CustomFilterCategoryFolderRootViewModel(ICustomFilterCategoryFolderTreeNode treeNode)
            : base(treeNode, null)
        {
            this.treeNode = treeNode;

            IsTreeItemExpanded = true;

            AddCustomFilterCategoryCommand = new RelayCommand(AddCustomFilterCategoryOperation);
            AddCustomFilterCategoryFolderCommand = new RelayCommand(AddCustomFilterCategoryFolderOperation);
        }

        /// <summary>
        /// Adds a new custom filter category and its view model, selected and ready to rename.
        /// </summary>
        private void AddCustomFilterCategoryOperation()
        {
            ICustomFilterCategoryTreeNodeModifiable newCustomFilter = this.treeNode.CreateCustomFilter(DEFAULT_NEW_FILTER_NAME);
            var newViewModel = (CategoryWithMediaItemsModifiableViewModel)newCustomFilter.AsViewModel(this);

            newViewModel.IsTreeItemSelected = true;
            newViewModel.IsInEditMode = true;

            this.Subcategories.Add(newViewModel);
        }

        /// <summary>
        /// Adds a new custom filter folder and its view model, selected and ready to rename.
        /// </summary>
        private void AddCustomFilterCategoryFolderOperation()
        {
            ICustomFilterCategoryFolderTreeNodeModifiable newCustomFolder = this.treeNode.CreateFolder(DEFAULT_NEW_FOLDER_NAME);
            var newViewModel = (CustomFilterCategoryFolderModifiableViewModel)newCustomFolder.AsViewModel(this);

            newViewModel.IsTreeItemSelected = true;
            newViewModel.IsInEditMode = true;

            this.Subcategories.Add(newViewModel);
        }
    }
}
