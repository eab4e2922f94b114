using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines a modifiable category tree node in the tree view structure representing the playlist folders in the system.
    /// </summary>
    public sealed class PlaylistCategoryFolderModifiableViewModel
        : CategoryTreeNodeModifiableViewModel, IDataErrorInfo
    {
        private const string DEFAULT_NEW_PLAYLIST_NAME = "New Playlist";
        private const string DEFAULT_NEW_FOLDER_NAME = "New Folder";

        private IPlaylistCategoryFolderTreeNodeModifiable treeNode;
        private string name;
        private bool isInEditMode;
        private bool keepFocus;

        #region Bound properties

        /// <summary>
        /// Sets/gets the viewmodel's name field.
        /// </summary>
        public new string Name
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
                if (this.isInEditMode != value)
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
        /// Gets the command that adds a new playlist category to the folder.
        /// </summary>
        public SecureRelayCommand AddPlaylistCategoryCommand { get; private set; }

        /// <summary>
        /// Gets the command that adds a new playlist category folder to the folder.
        /// </summary>
        public SecureRelayCommand AddPlaylistCategoryFolderCommand { get; private set; }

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
        /// The command for committing a rename operation on the Return key.
        /// </summary>
        public RelayCommand<KeyEventArgs> RenameWithArgsCommand { get; private set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the PlaylistCategoryFolderModifiableViewModel class.
        /// </summary>
        /// <param name="treeNode">The modifiable playlist category folder tree node.</param>
        public PlaylistCategoryFolderModifiableViewModel(IPlaylistCategoryFolderTreeNodeModifiable treeNode)
            : base(treeNode, null)
        {
            this.treeNode = treeNode;
            this.name = base.Name;

            AddPlaylistCategoryCommand = new SecureRelayCommand(AddPlaylistCategoryOperation, null, ResourcePermissions.Edit);
            AddPlaylistCategoryFolderCommand = new SecureRelayCommand(AddPlaylistCategoryFolderOperation, null, ResourcePermissions.Edit);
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
        /// Validates Name for uniqueness against existing names; null when valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string errorMessage = null;

                if (columnName == "Name")
                {
                    if (!this.CanRename(this.name) && this.IsModifiable)
                        errorMessage = "Name already in use";
                }

                return errorMessage;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a new playlist category and its view model, selected and ready to rename.
        /// </summary>
        private void AddPlaylistCategoryOperation()
        {
            var category = this.treeNode.CreatePlaylist(DEFAULT_NEW_PLAYLIST_NAME);
            var viewModel = (PlaylistCategoryViewModel)category.AsViewModel(this);

            viewModel.IsTreeItemSelected = true;
            viewModel.IsInEditMode = true;

            this.Subcategories.Add(viewModel);
        }

        /// <summary>
        /// Adds a new playlist folder and its view model, selected and ready to rename.
        /// </summary>
        private void AddPlaylistCategoryFolderOperation()
        {
            var category = this.treeNode.CreateFolder(DEFAULT_NEW_FOLDER_NAME);
            var viewModel = (PlaylistCategoryFolderModifiableViewModel)category.AsViewModel(this);

            viewModel.IsTreeItemSelected = true;
            viewModel.IsInEditMode = true;

            this.Subcategories.Add(viewModel);
        }

        /// <summary>
        /// Deletes the folder and everything in it, once the user confirms.
        /// </summary>
        private void DeleteOperation()
        {
            MessageBoxResult response = MessageBox.Show(
                string.Format(CultureInfo.InvariantCulture,
                    "Are you sure you want to delete the {0} folder and all playlists in it?",
                    this.Name),
                "Delete Folder",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No
                );

            if (response == MessageBoxResult.Yes)
            {
                foreach (ICategoryTreeNodeModifiable child in this.treeNode.Children)
                    child.Delete();

                this.treeNode.Delete();
            }
        }

        private void InitializeRenameOperation()
        {
            this.IsInEditMode = true;
        }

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
                this.KeepFocus = true;
            }
        }

        private void RenameOperation(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RenameOperation();
            }
        }

        private bool IsNotReadOnly()
        {
            return this.IsModifiable;
        }

        private bool IsNotReadOnly(KeyEventArgs e)
        {
            return this.IsModifiable;
        }

        #endregion
    }
}
