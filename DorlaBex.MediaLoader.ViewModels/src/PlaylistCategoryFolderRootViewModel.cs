using System;
using System.Linq;

using GalaSoft.MvvmLight.Messaging;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Represents the view model for a root playlist category folder tree node.
    /// </summary>
    public sealed class PlaylistCategoryFolderRootViewModel : CategoryTreeNodeViewModel
    {
        private const string DEFAULT_NEW_PLAYLIST_NAME = "New Playlist";
        private const string DEFAULT_NEW_FOLDER_NAME = "New Folder";

        private IPlaylistCategoryFolderTreeNode treeNode;
        private Messenger messenger;
        private readonly PlaylistCategorySelectionManager selectionManager;

        /// <summary>
        /// Gets the command that adds a new playlist category.
        /// </summary>
        public SecureRelayCommand AddPlaylistCategoryCommand { get; private set; }

        /// <summary>
        /// Gets the command that adds a new playlist category folder.
        /// </summary>
        public SecureRelayCommand AddPlaylistCategoryFolderCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the PlaylistCategoryFolderRootViewModel class. 
        /// </summary>
        public PlaylistCategoryFolderRootViewModel(IPlaylistCategoryFolderTreeNode treeNode)
            : base(treeNode, null)
        {
            this.treeNode = treeNode;

            Subcategories.OrderBy(x => x.Name);

            // Only roots named exactly "Shared Playlists" or "Playlists" start selected. The
            // comparison is ordinal and case-sensitive.
            if (treeNode.Category.Name == "Shared Playlists" || treeNode.Category.Name == "Playlists")
            {
                IsTreeItemSelected = true;
            }

            IsTreeItemExpanded = true;

            // Both commands require ResourcePermissions.Edit, so users without edit rights cannot
            // add playlists or folders.
            AddPlaylistCategoryCommand = new SecureRelayCommand(AddPlaylistCategoryOperation, permissions: ResourcePermissions.Edit);
            AddPlaylistCategoryFolderCommand = new SecureRelayCommand(AddPlaylistCategoryFolderOperation, permissions: ResourcePermissions.Edit);

            // The messenger is never resolved or registered in design mode, so messages are not
            // handled there.
            if (!IsInDesignMode)
            {
                messenger = ViewModelContainer.Resolve<Messenger>();

                // The token limits this handler to Guid messages sent with "CREATE_NEW_PLAYLIST".
                // The Guid overload is chosen, so the message id decides which root adds the
                // playlist.
                messenger.Register<Guid>(this, "CREATE_NEW_PLAYLIST", AddPlaylistCategoryOperation);
            }
        }

        /// <summary>
        /// Adds a new playlist category node as a sub node.
        /// </summary>
        private void AddPlaylistCategoryOperation()
        {
            var category = treeNode.CreatePlaylist(DEFAULT_NEW_PLAYLIST_NAME);
            // The cast throws InvalidCastException if AsViewModel returns a view model of another
            // type for a created playlist.
            var viewModel = (PlaylistCategoryViewModel)category.AsViewModel(this);

            // Selection and edit mode are set before the node is added, so the new item appears
            // already selected and ready to rename.
            viewModel.IsTreeItemSelected = true;
            viewModel.IsInEditMode = true;

            Subcategories.Add(viewModel);
        }

        /// <summary>
        /// Adds a new playlist category node as a sub node if the specified id is
        /// equal to a subcategory id.
        /// </summary>
        /// <param name="id"></param>
        private void AddPlaylistCategoryOperation(Guid id)
        {
            // Only direct children are checked, so a "CREATE_NEW_PLAYLIST" message carrying the id
            // of a deeper descendant, or of no child at all, adds nothing here. Every root
            // registered for the message runs this check independently.
            if (Subcategories.Select(x => x.CategoryId).Contains(id))
            {
                AddPlaylistCategoryOperation();
            }
        }

        /// <summary>
        /// Adds a new playlist category folder node as a sub node.
        /// </summary>
        private void AddPlaylistCategoryFolderOperation()
        {
            var category = treeNode.CreateFolder(DEFAULT_NEW_FOLDER_NAME);
            var viewModel = (PlaylistCategoryFolderModifiableViewModel)category.AsViewModel(this);

            viewModel.IsTreeItemSelected = true;
            viewModel.IsInEditMode = true;

            Subcategories.Add(viewModel);
        }
    }
}
