using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;

using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines a modifiable category tree node in the tree view structure representing the custom filter category folders in the system.
    /// </summary>
    public sealed class CustomFilterCategoryFolderModifiableViewModel
        : CategoryTreeNodeModifiableViewModel, IDataErrorInfo
    {
        private const string DEFAULT_NEW_FILTER_NAME = "New Filter";
        private const string DEFAULT_NEW_FOLDER_NAME = "New Folder";

        private ICustomFilterCategoryFolderTreeNodeModifiable treeNode;
        private string name;
        private bool isInEditMode;
        private bool keepFocus;

        #region Bound properties

        /// <summary>
        /// Sets/gets the viewmodel's name field.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Sets/gets a flag indicating whether the viewmodel is in edit mode or not, i.e. in text editable state.
        /// </summary>
        public bool IsInEditMode
        {
            get { return this.isInEditMode; }
            set
            {
                // The comparison is true only when value differs from the current state, so
                // repeated assignments raise no notification.
                if (this.isInEditMode == !value)
                {
                    this.isInEditMode = value;
                    this.RaisePropertyChanged("IsInEditMode");
                }
            }
        }

        /// <summary>
        /// Sets/gets whether the view control should preserve focus or not, i.e. clear focus away from the control.
        /// </summary>
        public bool KeepFocus
        {
            get { return this.keepFocus; }
            set
            {
                this.keepFocus = value;
                this.RaisePropertyChanged("KeepFocus");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command for adding a new custom filter category to the parent folder.
        /// </summary>
        public RelayCommand AddCustomFilterCategoryCommand { get; private set; }

        /// <summary>
        /// The command for adding a new folder to the parent folder.
        /// </summary>
        public RelayCommand AddCustomFilterCategoryFolderCommand { get; private set; }

        /// <summary>
        /// The command for deleting both the viewmodel and, by extension, actual folder.
        /// </summary>
        public RelayCommand DeleteCommand { get; private set; }

        /// <summary>
        /// Initializes the rename operation by setting the IsInEditMode flag to true.
        /// </summary>
        public RelayCommand InitializeRenameCommand { get; private set; }

        /// <summary>
        /// The command for committing a rename operation without an event argument.
        /// </summary>
        public RelayCommand RenameCommand { get; private set; }

        /// <summary>
        /// The command for committing a rename operation where an event argument is required to determine if the rename operation can commit.
        /// </summary>
        public RelayCommand<KeyEventArgs> RenameWithArgsCommand { get; private set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the CustomFilterCategoryFolderModifiableViewModel class.
        /// </summary>
        /// <param name="treeNode">The modifiable custom filter category folder tree node.</param>
        public CustomFilterCategoryFolderModifiableViewModel(
            ICustomFilterCategoryFolderTreeNodeModifiable treeNode
            )
            : base(treeNode, null)
        {
            this.treeNode = treeNode;
            // New folder nodes start selected so the tree view focuses them right after they are
            // added.
            this.IsTreeItemSelected = true;
            // Both the field and the property are seeded from the base node's name, which raises
            // PropertyChanged once during construction.
            this.Name = this.name = base.Name;

            // Set the commands
            AddCustomFilterCategoryCommand = new RelayCommand(AddCustomFilterCategoryOperation);
            AddCustomFilterCategoryFolderCommand = new RelayCommand(AddCustomFilterCategoryFolderOperation);
            DeleteCommand = new RelayCommand(DeleteOperation, IsNotReadOnly);
            InitializeRenameCommand = new RelayCommand(InitializeRenameOperation, IsNotReadOnly);
            RenameCommand = new RelayCommand(RenameOperation, IsNotReadOnly);
            RenameWithArgsCommand = new RelayCommand<KeyEventArgs>(RenameOperation, IsNotReadOnly);
        }

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// Error reporting for post-line fields with "bad" text.
        /// </summary>
        public string Error
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Method for validating fields - Name is the only field validated for uniqueness against existing names.
        /// </summary>
        /// <param name="columnName">Should always be "Name" when called by the UI, but is really arbitrary here.</param>
        /// <returns>Standard validation framework error string: null if validation passes, string with error message if validation fails.  Error messages defined by validation criteria here.</returns>
        public string this[string columnName]
        {
            get
            {
                string errorMessage = null; // here by default

                if (columnName == "Name")
                {
                    // Validation uses the field, which the Name setter keeps equal to the
                    // property; read-only folders are never flagged, even for a duplicate name.
                    if (!this.CanRename(this.name) && this.IsModifiable == true)
                        errorMessage = "Name already in use";
                }

                return errorMessage;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a new modifiable category and its corresponding ViewModel to the parent folder.
        /// </summary>
        private void AddCustomFilterCategoryOperation()
        {
            // Create the new custom filter category from the tree node.
            ICustomFilterCategoryTreeNodeModifiable newCustomFilter = this.treeNode.CreateCustomFilter(DEFAULT_NEW_FILTER_NAME);

            // Create the new viewmodel as a CategoryWithMediaItemModifiableViewModel.
            CategoryWithMediaItemsModifiableViewModel newViewModel = (CategoryWithMediaItemsModifiableViewModel)newCustomFilter.AsViewModel(this);

            // Make sure the TreeView control selects this item.
            newViewModel.IsTreeItemSelected = true;
            // The new filter opens in edit mode so the user can replace the default name at once.
            newViewModel.IsInEditMode = true;

            // Add it to our Subcategories collection.
            this.Subcategories.Add(newViewModel);
        }

        /// <summary>
        /// Adds a new modifiable folder and its corresponding ViewModel to the parent folder.
        /// </summary>
        private void AddCustomFilterCategoryFolderOperation()
        {
            // Create the new custom filter category folder from the tree node.
            ICustomFilterCategoryFolderTreeNodeModifiable newCustomFolder = this.treeNode.CreateFolder(DEFAULT_NEW_FOLDER_NAME);

            // Create the new viewmodel as a CustomFilterCategoryFolderModifiableViewModel.
            CustomFilterCategoryFolderModifiableViewModel newViewModel = (CustomFilterCategoryFolderModifiableViewModel)newCustomFolder.AsViewModel(this);

            // Make sure the TreeView control selects this item.
            newViewModel.IsTreeItemSelected = true;
            // Opens the new folder for renaming; the cast assumes AsViewModel returns this same
            // view model type for folder nodes.
            newViewModel.IsInEditMode = true;

            // Add it to our Subcategories collection.
            this.Subcategories.Add(newViewModel);
        }

        /// <summary>
        /// Deletes the given folder and all subcategories on it.
        /// </summary>
        private void DeleteOperation()
        {

            // Check with the user that this is really what's wanted...
            MessageBoxResult response = MessageBox.Show(
                string.Format(CultureInfo.InvariantCulture,
                    "Are you sure you want to delete the {0} folder and all subcategories?",
                    this.Name),
                "Delete Folder",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No
                );

            // The dialog defaults to No, so dismissing it or pressing Enter keeps the folder.
            if (response == MessageBoxResult.Yes)
            {
                // Iterate through all the children.
                foreach (ICategoryTreeNodeModifiable child in this.treeNode.Children)
                    child.Delete();

                this.treeNode.Delete();
            }
        }

        /// <summary>
        /// Sets the IsInEditMode property to true.
        /// </summary>
        private void InitializeRenameOperation()
        {
            this.IsInEditMode = true;
        }

        /// <summary>
        /// Commit the rename operation given the current state of the viewmodel.
        /// </summary>
        private void RenameOperation()
        {
            if (this.CanRename(this.Name))
            {
                this.Rename(this.Name);
                this.IsInEditMode = false;
                this.KeepFocus = false;
            }
            else
            {
                // On a duplicate name edit mode stays on and focus is kept, so the user can
                // correct the text.
                this.KeepFocus = true;
            }
        }

        /// <summary>
        /// Commit the rename operation given the current state of the viewmodel and the change in keyboard state that initiated the rename operation.
        /// </summary>
        /// <param name="e">The KeyEventArgs used to determine whether or not to commit the rename operation.</param>
        private void RenameOperation(KeyEventArgs e)
        {
            // Only the Return key commits; every other key is ignored, so typing never triggers a
            // rename.
            if (e.Key == Key.Return)
            {
                if (this.CanRename(this.Name))
                {
                    this.Rename(this.Name);
                    this.IsInEditMode = false;
                    this.KeepFocus = false;
                }
                else
                {
                    this.KeepFocus = true;
                }
            }
        }

        private bool IsNotReadOnly()
        {
            return this.IsModifiable;
        }

        /// <summary>
        /// This overload matches the RelayCommand of KeyEventArgs signature; the argument is
        /// ignored.
        /// </summary>
        private bool IsNotReadOnly(KeyEventArgs e)
        {
            return this.IsModifiable;
        }
        #endregion
    }
}
