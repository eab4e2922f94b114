/*
 * Shows one category's media items in a WPF list and turns user commands into edits, queue
 * inserts, playlist messages and library deletions. The constructor resolves its services from
 * ViewModelContainer and throws on the first one that is null. It then subscribes to the
 * category's Changed event and builds permission-guarded commands. Most of their CanExecute checks
 * read the selection list that the view hands over through AttachSelectedItemsListCommand. Item
 * wrappers are built lazily, and each change notification is queued to the UI dispatcher, which
 * replaces the whole item list with fresh wrappers. Cleanup removes the Changed subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System.Windows.Threading;


namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// One instance serves as the selection holder, search source, drag source and drop target for
    /// the same category list.
    /// </summary>
    public class CategoryWithMediaItemsViewModel : CategoryTreeNodeViewModel, IItemSelection, ISearchable, IDragSource, IDropTarget
    {
        /// <summary>
        /// Kept so that both the lazy item builder and Cleanup can reach the node's category.
        /// </summary>
        private ICategoryTreeNodeWithMediaItems categoryTreeNode;
        /// <summary>
        /// Null when the node's category does not expose media items, in which case no Changed
        /// handler is attached.
        /// </summary>
        private ICategoryWithMediaItems category;
        /// <summary>
        /// Null for categories that cannot be edited; canAdd is then false, so the add commands and
        /// drops that use this field stay disabled.
        /// </summary>
        private ICategoryWithMediaItemsEdit categoryEdit;

        /// <summary>
        /// Stays null until observableItems or CollectionView is first read; RefreshMediaItems uses
        /// that null to skip rebuilding a list nobody has asked for.
        /// </summary>
        private BufferedObservableCollection<CategoryMediaItemViewModel> _observableItems;

        private ITagReader tagReader;
        private IPlaylistReader playlistReader;
        private IPlaylistWriter playlistWriter;
        private IMediaItemLibrary library;
        private IQueuePlaylist queue;
        /// <summary>
        /// Computed once in the constructor and never updated, so a change in the category's CanAdd
        /// answer later is not picked up.
        /// </summary>
        private bool canAdd;

        private QueueSelectionManager queueSelectionManager;

        private BufferedObservableCollection<CategoryMediaItemViewModel> observableItems
        {
            get
            {
                if (_observableItems == null)
                {
                    // Every wrapper shares searchTermFunction, so each one reads the current
                    // SearchTerm on demand instead of holding a copy.
                    _observableItems = new BufferedObservableCollection<CategoryMediaItemViewModel>(((ICategoryWithMediaItems)categoryTreeNode.Category).MediaItems.Select(
                        x => new CategoryMediaItemViewModel(x, searchTermFunction)));
                }
                return _observableItems;
            }
        }

        /// <summary>
        /// A closure over this instance's SearchTerm, handed to every item wrapper.
        /// </summary>
        private Func<string> searchTermFunction;
        private Dispatcher mainUIDispatcher;

        private ListCollectionView _collectionView;
        /// <summary>
        /// Created on first read over observableItems, so binding to it forces all item wrappers to
        /// be built.
        /// </summary>
        public ListCollectionView CollectionView
        {
            get
            {
                if (_collectionView == null)
                {
                    _collectionView = new ListCollectionView(observableItems);
                }
                return _collectionView;
            }
        }

        public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
        {
            get
            {
                // The projection is lazy and runs again on each enumeration. SelectedItems must
                // already be attached and hold only CategoryMediaItemViewModel entries.
                return SelectedItems.Cast<CategoryMediaItemViewModel>().Select(x => x.WrappedItem);
            }
        }

        private string searchTerm = string.Empty;
        public string SearchTerm
        {
            get
            {
                return searchTerm;
            }
            set
            {
                searchTerm = value;
                // Raises the notification even when the value has not changed; items do not cache
                // the term, they read it through searchTermFunction.
                RaisePropertyChanged("SearchTerm");
            }
        }

        private IList _selectedItems;
        /// <summary>
        /// The list object belongs to the view and is set only through
        /// AttachSelectedItemsListCommand. Adding or removing entries in it raises no notification
        /// here.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            private set
            {
                // The reference check skips notifications when the view attaches the same list
                // again.
                if (!object.ReferenceEquals(_selectedItems, value))
                {
                    _selectedItems = value;
                    RaisePropertyChanged("SelectedItems");
                }
            }
        }

        public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }
        public SecureRelayCommand QueueBottomCommand { get; private set; }    
        public SecureRelayCommand QueueTopCommand { get; private set; }
        public SecureRelayCommand AddToPlaylistCommand { get; private set; }
        public SecureRelayCommand AddGroupToPlaylistCommand { get; private set; }
        public SecureRelayCommand AddFilesCommand { get; private set; }
        public SecureRelayCommand AddDirectoryCommand { get; private set; }
        public SecureRelayCommand AddPlaylistCommand { get; private set; }
        public SecureRelayCommand RemoveFromAllCommand { get; private set; }
        public SecureRelayCommand ExportPlaylistCommand { get; private set; }
        public SecureRelayCommand<CategoryMediaItemViewModel> EditSingleItemCommand { get; private set; }
        public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

        /// <summary>
        /// Order matters: the Changed subscription and canAdd depend on the casts above, and the
        /// commands are built only after every service has resolved.
        /// </summary>
        public CategoryWithMediaItemsViewModel(ICategoryTreeNodeWithMediaItems node, CategoryTreeNodeViewModel parent)
            : base(node, parent)
        {
            this.categoryTreeNode = node;
            this.category = ((ICategoryTreeNodeWithMediaItems)node).Category as ICategoryWithMediaItems;
            this.categoryEdit = this.category as ICategoryWithMediaItemsEdit;
            if (category != null)
            {
                category.Changed += CategoryItemsChanged;
            }

            if (categoryEdit != null && categoryEdit.CanAdd())
            {
                canAdd = true;
            }

            _nameDragSource = new CategoryNameDragSource(node);

            this.library = ViewModelContainer.Resolve<IMediaItemLibrary>();
            this.tagReader = ViewModelContainer.Resolve<ITagReader>();
            this.playlistReader = ViewModelContainer.Resolve<IPlaylistReader>();
            this.playlistWriter = ViewModelContainer.Resolve<IPlaylistWriter>();
            this.mainUIDispatcher = ViewModelContainer.Resolve<Dispatcher>();
            this.queue = ViewModelContainer.Resolve<IQueuePlaylist>();
            this.queueSelectionManager = ViewModelContainer.Resolve<QueueSelectionManager>();

            // The ?? chain keeps the first non-null exception, so only the first missing service
            // is reported.
            var ex = ErrorGenerator.NullException(library, "library") ??
                     ErrorGenerator.NullException(tagReader, "tagReader") ??
                     ErrorGenerator.NullException(playlistReader, "playlistReader") ??
                     ErrorGenerator.NullException(playlistWriter, "playlistWriter") ??
                     ErrorGenerator.NullException(mainUIDispatcher, "mainUIDispatcher") ??
                     ErrorGenerator.NullException(queue, "queue") ??
                     ErrorGenerator.NullException(queueSelectionManager, "queueSelectionManager");
            if (ex != null)
            {
                throw ex;
            }

            this.searchTermFunction = () =>
            {
                return SearchTerm;
            };

            AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);
            RemoveFromAllCommand = new SecureRelayCommand(RemoveFromAllOperation,
                ContainsSelectedItems, ResourcePermissions.DeleteMedia);

            AddFilesCommand = new SecureRelayCommand(AddFilesOperation, CanAdd, ResourcePermissions.AddEditMedia);
            AddDirectoryCommand = new SecureRelayCommand(AddDirectoryOperation, CanAdd, ResourcePermissions.AddEditMedia);
            AddPlaylistCommand = new SecureRelayCommand(AddPlaylistOperation, CanAdd, ResourcePermissions.AddEditMedia);

            QueueBottomCommand = new SecureRelayCommand(QueueBottomOperation, ContainsSelectedItems, ResourcePermissions.QueueMedia);
            QueueTopCommand = new SecureRelayCommand(QueueTopOperation, ContainsSelectedItems, ResourcePermissions.QueueMedia);
            // This command has no permission argument, unlike the others, and is enabled whenever
            // the category has at least one item.
            ExportPlaylistCommand = new SecureRelayCommand(ExportPlaylistOperation, ContainsItems);
            // No CanExecute predicate is passed; enabling depends only on the permission argument.
            EditSingleItemCommand = new SecureRelayCommand<CategoryMediaItemViewModel>(EditSingleItemOperation, null, ResourcePermissions.EditMedia);
            EditSelectedItemsCommand = new SecureRelayCommand(EditSelectedItemsOperation, ContainsSelectedItems, ResourcePermissions.EditMedia);
            AddToPlaylistCommand = new SecureRelayCommand(AddToPlaylistOperation, ContainsSelectedItems, ResourcePermissions.AddToPlaylist);
            AddGroupToPlaylistCommand = new SecureRelayCommand(AddGroupToPlaylistOperation, ContainsItems, ResourcePermissions.AddToPlaylist);
        }

        private void CategoryItemsChanged(object sender, EventArgs e)
        {
            // BeginInvoke queues the refresh without blocking the thread that raised Changed, and
            // runs it on the UI thread that owns the bound collection.
            mainUIDispatcher.BeginInvoke((Action)RefreshMediaItems);
        }

        private bool CanAdd()
        {
            return canAdd;
        }

        private bool ContainsSelectedItems()
        {
            return SelectedItems != null && SelectedItems.Count > 0;
        }

        private bool ContainsItems()
        {
            // Reading observableItems here builds the wrappers if they do not exist yet.
            return observableItems.Count > 0;
        }

        private void AttachSelectedItemsListOperation(IList selectedItems)
        {
            SelectedItems = selectedItems;
        }

        private void AddGroupToPlaylistOperation()
        {
            // Reads the category's items directly rather than the wrappers; an empty category
            // sends no message.
            List<IMediaItemReadOnly> mediaItems = category.MediaItems.ToList();
            if (mediaItems.Count > 0)
            {
                var messenger = ViewModelContainer.Resolve<Messenger>();
                messenger.Send(new AddToPlaylistMessage(mediaItems));
            }
        }

        private void AddToPlaylistOperation()
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            // The message receives the lazy projection itself, not a copied list.
            messenger.Send(new AddToPlaylistMessage(SelectedMediaItems));
        }

        private void AddFilesOperation()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = FileFilter.BuildAudioFileFilter(tagReader);
            dialog.FilterIndex = 0;
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == true)
            {
                // ToList copies the chosen paths before the asynchronous add starts. categoryEdit
                // is non-null here because this command is enabled only when canAdd is true.
                IEnumerable<MediaLocationInfo> values = dialog.FileNames.Select(x => new MediaLocationInfo(x)).ToList();
                categoryEdit.AsyncAdd(values);
            }
        }

        private void AddDirectoryOperation()
        {
            // A Windows Forms folder picker. Only one folder can be chosen, and it is wrapped in a
            // one-element array.
            var browserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (browserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var value = new DirectoryInfo(browserDialog.SelectedPath);
                categoryEdit.AsyncAdd(new DirectoryInfo[] { value }, true);
            }
        }

        private void AddPlaylistOperation()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = FileFilter.BuildPlaylistFileFilter(playlistReader);
            dialog.FilterIndex = 0;
            // Multiselect is left off, so a single playlist file is imported per use.
            if (dialog.ShowDialog() == true)
            {
                categoryEdit.AsyncAddPlaylists(new MediaLocationInfo[] { new MediaLocationInfo(dialog.FileName) });
            }
        }

        private void ExportPlaylistOperation()
        {
            var dialog = new SaveFileDialog();
            dialog.OverwritePrompt = true;
            dialog.CheckPathExists = true;
            dialog.CheckFileExists = false;
            dialog.DefaultExt = ".mil";
            dialog.Filter = FileFilter.BuildPlaylistFileFilter(playlistWriter);
            dialog.FilterIndex = 0;
            if (dialog.ShowDialog() == true)
            {
                // Exports every item in the category, not only the selection; .mil is just the
                // default extension offered in the dialog.
                playlistWriter.AsyncWritePlaylist(new FileInfo(dialog.FileName), category.MediaItems);
            }
        }

        private void QueueBottomOperation()
        {
            // The bottom item is read before the insert is queued, so the value passed is the
            // queue's bottom item as it was before the new items arrive.
            queueSelectionManager.StartUserInsertAction(queue.BottomItem);
            queue.AsyncAddToBottom(SelectedMediaItems);
        }

        private void QueueTopOperation()
        {
            // Unlike the bottom insert, no item is passed here.
            queueSelectionManager.StartUserInsertAction();
            queue.AsyncAddToTop(SelectedMediaItems);
        }

        private void EditSingleItemOperation(CategoryMediaItemViewModel item)
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            // item must not be null, since its WrappedItem is read at once.
            messenger.Send(new ItemInfoEditMessage(item.WrappedItem));
        }

        private void EditSelectedItemsOperation()
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new ItemInfoEditMessage(SelectedMediaItems));
        }

        private void RemoveFromAllOperation()
        {
            // Only a Yes answer proceeds; No or closing the box leaves the library untouched.
            var result = MessageBox.Show("Are you sure you wish to permanently remove these items from the Library and remove it from all other playlists?",
                "Permanently Remove Items", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
            {
                // Ids are collected by ToList before the delete call, so the call gets a fixed
                // list.
                var removeIds = SelectedMediaItems.Select(x => x.MediaItemId).ToList();
                // An empty selection skips the library call.
                if (removeIds.Count > 0)
                {
                    library.Delete(removeIds);
                }
            }
        }

        private void RefreshMediaItems()
        {
            // If the list was never built, nothing is done, because the lazy getter will read the
            // current items on first use.
            if (_observableItems != null)
            {
                // SetRange swaps in new wrappers for every item, so existing wrapper objects are
                // dropped rather than updated.
                observableItems.SetRange(((ICategoryWithMediaItems)categoryTreeNode.Category).MediaItems.Select(
                        x => new CategoryMediaItemViewModel(x, searchTermFunction)));
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            if (categoryTreeNode != null)
            {
                // Unsubscribes through the same category object the constructor subscribed to.
                var itemsWithProperty = categoryTreeNode.Category as ICategoryWithMediaItems;
                if (itemsWithProperty != null)
                {
                    itemsWithProperty.Changed -= CategoryItemsChanged;
                }
            }
        }

        #region Drag/Drop
        private bool CanHandleDrop(IDataObject dragData)
        {
            // A drop needs an editable category and either an in-app media item list or a file
            // drop.
            var retVal = canAdd &&
                (dragData.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)) ||
                dragData.GetDataPresent(DataFormats.FileDrop));
            // File drops also need the AddEditMedia permission.
            if (retVal && dragData.GetDataPresent(DataFormats.FileDrop))
            {
                retVal = HasFileDropRights();
            }
            // prevent dropping onto this instance
            if (retVal && dragData.GetDataPresent(typeof(CategoryWithMediaItemsViewModel)))
            {
                object vm = dragData.GetData(typeof(CategoryWithMediaItemsViewModel));
                // A drag started from this same list carries this instance, so dropping a
                // selection back onto its own list is refused.
                retVal = !object.ReferenceEquals(vm, this);
            }
            return retVal;
        }

        public bool HasFileDropRights()
        {
            // Resolved on each call, so the station's current permissions are used.
            var userPermissions = ViewModelContainer.Resolve<IStation>().Permissions;
            if (EnumExtensions.HasFlag(userPermissions, ResourcePermissions.AddEditMedia))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generates the data object for dragging and dropping 
        /// from one CategoryWithMediaItemsViewModel to another.
        /// </summary>
        public IDataObject GenerateDragDataObject()
        {
            // ToList takes a snapshot of the selection when the drag starts, so later selection
            // changes do not alter what is dropped.
            var value = SelectedMediaItems.ToList();
            var data = new DataObject(typeof(IEnumerable<IMediaItemReadOnly>), value);
            data.SetData(typeof(CategoryWithMediaItemsViewModel), this);
            return data;
        }

        public void HandleDrop(DragEventArgs e, DropInfo dropInfo)
        {
            if (CanHandleDrop(e.Data))
            {
                // When both formats are present, the media item list wins and the file drop is
                // ignored.
                if (e.Data.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)))
                {
                    var values = (IEnumerable<IMediaItemReadOnly>)e.Data.GetData(typeof(IEnumerable<IMediaItemReadOnly>));
                    categoryEdit.AsyncAdd(values);
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // File drops are split into playlists, directories and plain files, and each
                    // non-null group gets its own asynchronous add.
                    var extractor = new FileDropExtractor(playlistReader, e.Data);
                    if (extractor.Playlists != null)
                    {
                        categoryEdit.AsyncAddPlaylists(extractor.Playlists);
                    }
                    if (extractor.Directories != null)
                    {
                        categoryEdit.AsyncAdd(extractor.Directories, true);
                    }
                    if (extractor.Files != null)
                    {
                        categoryEdit.AsyncAdd(extractor.Files);
                    }
                }
                else
                {
                    throw new InvalidOperationException("Unsupported drag data");
                }
                // The event is marked handled only when the drop was accepted.
                e.Handled = true;
            }
        }

        public void HandleDragEffects(DragEventArgs e)
        {
            if (CanHandleDrop(e.Data))
            {
                // Any drop this list accepts is reported as a Move, whatever the source.
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }
        #endregion

        private CategoryNameDragSource _nameDragSource;
        /// <summary>
        /// Lets the view start a drag from the category's name that carries the whole category.
        /// </summary>
        public IDragSource NameDragSource
        {
            get
            {
                return _nameDragSource;
            }
        }

        /// <summary>
        /// Unlike the list drag, this puts every item of the node into the data object, copied with
        /// ToList when the drag starts.
        /// </summary>
        private class CategoryNameDragSource : IDragSource
        {
            private readonly ICategoryTreeNodeWithMediaItems _category;

            public CategoryNameDragSource(ICategoryTreeNodeWithMediaItems category)
            {
                _category = category;
            }

            public IDataObject GenerateDragDataObject()
            {
                var value = _category.MediaItems.ToList();
                var data = new DataObject(typeof(IEnumerable<IMediaItemReadOnly>), value);
                data.SetData(typeof(CategoryWithMediaItemsViewModel), this);
                return data;
            }
        }
    }
}
