/*
 * Shows one node of a grouped filter category: the distinct group-by values from the tree node,
 * one chosen value, and the media items filed under that value, wrapped as
 * CategoryMediaItemViewModel in a lazily built collection behind a ListCollectionView. Commands
 * add, remove, crop, clear, queue, export and edit items for the chosen value through the
 * category's edit interface, or send messenger messages for other views to act on. Category
 * Changed events are marshalled to the UI dispatcher, which reloads both the values and the items.
 * When T is int, every edit re-parses the value and goes through the int-typed interfaces. Drag
 * and drop exports the current selection tagged with this instance as source, and accepts item
 * lists or file drops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using System.Collections.ObjectModel;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// T must be IComparable because the GroupByValue setter uses CompareTo to skip notifications
    /// when the same value is assigned again.
    /// </summary>
    public sealed class GroupedFilterCategoryViewModel<T> : GroupedFilterCategoryViewModel, IItemSelection, ISearchable, IDragSource, IDropTarget where T : IComparable
    {
        #region Private Fields
        /// <summary>
        /// Supplies the group-by values and the items per value; it is also cast to
        /// ICategoryTreeNode to reach the category.
        /// </summary>
        private IGroupedFilterCategoryTreeNode<T> treeNode;
        private readonly ITagReader tagReader;
        private readonly IPlaylistReader playlistReader;
        private readonly IPlaylistWriter playlistWriter;
        /// <summary>
        /// Null when the node's category is not an IGroupedFilterCategory; then no Changed handler
        /// is attached and refreshes come only from explicit commands.
        /// </summary>
        private IGroupedFilterCategory category;
        /// <summary>
        /// Null when the category cannot be edited; add commands are gated by canAdd and remove
        /// commands by CanRemove/CanClear, which both require it to be non-null.
        /// </summary>
        private IGroupedFilterCategoryEdit<T> categoryEdit;
        /// <summary>
        /// Computed once in the constructor, so a later change in categoryEdit.CanAdd() is not
        /// reflected in the add commands or drop handling.
        /// </summary>
        private readonly bool canAdd;
        private readonly IMediaItemLibrary library;
        private readonly IQueuePlaylist queue;
        private T groupByValue;
        private string searchTerm;
        /// <summary>
        /// Handed to every item view model so each one reads the current SearchTerm when asked,
        /// rather than a copy taken when the item was created.
        /// </summary>
        private Func<string> searchTermFunction;
        private readonly Dispatcher mainUIDispatcher;
        private readonly QueueSelectionManager queueSelectionManager;
        #endregion

        /// <summary>
        /// Dependencies are resolved from the container rather than injected; the node and parent
        /// go to the base class.
        /// </summary>
        public GroupedFilterCategoryViewModel(IGroupedFilterCategoryTreeNode<T> groupedFilterCategoryTreeNode, GroupedFilterCategoryFolderRootViewModel parent)
            : base(groupedFilterCategoryTreeNode, parent)
        {
            // Starts empty rather than null, so searchTermFunction yields a string before
            // SearchTerm is ever assigned.
            searchTerm = string.Empty;
            library = ViewModelContainer.Resolve<IMediaItemLibrary>();
            tagReader = ViewModelContainer.Resolve<ITagReader>();
            playlistReader = ViewModelContainer.Resolve<IPlaylistReader>();
            playlistWriter = ViewModelContainer.Resolve<IPlaylistWriter>();
            mainUIDispatcher = ViewModelContainer.Resolve<Dispatcher>();
            queue = ViewModelContainer.Resolve<IQueuePlaylist>();
            queueSelectionManager = ViewModelContainer.Resolve<QueueSelectionManager>();

            // The ?? chain stops at the first missing dependency, so only that one is reported;
            // throwing here, before the Changed subscription, leaves no handler attached to the
            // category on failure.
            Exception ex = ErrorGenerator.NullException(library, "library")
                           ?? ErrorGenerator.NullException(tagReader, "tagReader")
                           ?? ErrorGenerator.NullException(playlistReader, "playlistReader")
                           ?? ErrorGenerator.NullException(playlistWriter, "playlistWriter")
                           ?? ErrorGenerator.NullException(mainUIDispatcher, "mainUIDispatcher")
                           ?? ErrorGenerator.NullException(queue, "queue")
                           ?? ErrorGenerator.NullException(queueSelectionManager, "queueSelectionManager");
            if (ex != null)
                throw ex;

            treeNode = groupedFilterCategoryTreeNode;
            searchTermFunction = () => SearchTerm;
            // Placeholder until the view supplies its own live list through
            // AttachSelectedItemsListCommand.
            SelectedItems = new List<CategoryMediaItemViewModel>();

            category = ((ICategoryTreeNode) treeNode).Category as IGroupedFilterCategory;
            categoryEdit = category as IGroupedFilterCategoryEdit<T>;
            if (category != null)
                category.Changed += CategoryItemsChanged;
            if (categoryEdit != null && categoryEdit.CanAdd())
                canAdd = true;

            // Each command pairs an operation with a canExecute rule from the Execution Rules
            // region and, for most, a permission flag that SecureRelayCommand is given.
            AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);
            GetItemsForGroupByCommand = new SecureRelayCommand(GetItemsForGroupByOperation);
            ClearCommand = new SecureRelayCommand(ClearOperation, CanClear, ResourcePermissions.RemoveItems);
            RemoveSelectedItemsCommand = new SecureRelayCommand(RemoveSelectedItemsOperation, CanRemove, ResourcePermissions.RemoveItems);
            CropCommand = new SecureRelayCommand(CropOperation, CanCrop, ResourcePermissions.RemoveItems);
            RemoveFromAllCommand = new SecureRelayCommand(RemoveFromAllOperation, ContainsSelectedItems, ResourcePermissions.RemoveAllItems);
            AddFilesCommand = new SecureRelayCommand(AddFilesOperation, CanAdd, ResourcePermissions.AddItem);
            AddDirectoryCommand = new SecureRelayCommand(AddDirectoryOperation, CanAdd, ResourcePermissions.AddItem);
            AddPlaylistCommand = new SecureRelayCommand(AddPlaylistOperation, CanAdd, ResourcePermissions.AddItem);
            QueueBottomCommand = new SecureRelayCommand(QueueBottomOperation, ContainsSelectedItems, ResourcePermissions.InsertItem);
            QueueTopCommand = new SecureRelayCommand(QueueTopOperation, ContainsSelectedItems, ResourcePermissions.InsertItem);
            ExportPlaylistCommand = new SecureRelayCommand(ExportPlaylistOperation, ContainsItems);
            // No canExecute predicate is given, so only the permission flag restricts single-item
            // editing.
            EditSingleItemCommand = new SecureRelayCommand<CategoryMediaItemViewModel>(EditSingleItemOperation, null, ResourcePermissions.EditItemTag);
            EditSelectedItemsCommand = new SecureRelayCommand(EditSelectedItemsOperation, ContainsSelectedItems, ResourcePermissions.EditItemTag);
            AddToPlaylistCommand = new SecureRelayCommand(AddToPlaylistOperation, ContainsSelectedItems, ResourcePermissions.AddToPlaylist);
        }

        /// <summary>
        /// Changed may be raised off the UI thread; BeginInvoke queues the refresh on the UI
        /// dispatcher so the bound collections are touched only there, and the handler returns
        /// without waiting.
        /// </summary>
        private void CategoryItemsChanged(object sender, EventArgs e)
        {
            mainUIDispatcher.BeginInvoke(new Action(RefreshOperation));
        }

        /// <summary>
        /// Detaches the Changed handler so the category no longer holds a delegate to this view
        /// model.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            var catValue = ((ICategoryTreeNode)treeNode).Category as IGroupedFilterCategory;
            if (catValue != null)
                catValue.Changed -= CategoryItemsChanged;
        }

        /// <summary>
        /// SelectedMediaItems is a deferred LINQ query, so the receiver sees the selection as it is
        /// when it enumerates.
        /// </summary>
        private void AddToPlaylistOperation()
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new AddToPlaylistMessage(SelectedMediaItems));
        }

        /// <summary>
        /// Replaces the list reference with the view's own selection list, so later reads of
        /// SelectedItems see the current selection.
        /// </summary>
        private void AttachSelectedItemsListOperation(IList selectedItems)
        {
            SelectedItems = selectedItems;
        }

        /// <summary>
        /// Removes every item under the chosen value. In the int branch the value is round-tripped
        /// through its invariant-culture text, e.g. 1999 becomes "1999" and then 1999, so the
        /// int-typed edit interface and item lookup can be called.
        /// </summary>
        private void ClearOperation()
        {
            if (typeof(T) == typeof(int))
            {
                int val = int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture);
                (categoryEdit as IGroupedFilterCategoryEdit<int>).Remove(val, InternalGetItemsForGroupBy(val));
            }
            else categoryEdit.Remove(GroupByValue, InternalGetItemsForGroupBy(GroupByValue));
        }

        /// <summary>
        /// Does nothing until both lazy collections exist, since their getters load fresh data on
        /// first access anyway; otherwise the values are reloaded, the choice revalidated, then the
        /// items reloaded for that choice.
        /// </summary>
        private void RefreshOperation()
        {
            if (_groupByValues == null)
                return;
            if (_observableItems == null)
                return;
            _groupByValues.SetRange(treeNode.GroupByValues);
            // If the chosen value has disappeared from the category, the first remaining value is
            // selected instead. When no values remain, the default of T is used.
            if (!_groupByValues.Contains(GroupByValue))
                GroupByValue = _groupByValues.FirstOrDefault();
            GetItemsForGroupByOperation();
        }

        /// <summary>
        /// For a value type such as int, GroupByValue is never null, so the Clear branch at the end
        /// applies only to reference types such as string.
        /// </summary>
        private void GetItemsForGroupByOperation()
        {
            if (GroupByValue != null)
                if (typeof(T) == typeof(int))
                {
                    if (GroupByValue.Equals("<none>"))
                    {
                        object groupByValue = new object();
                        groupByValue = 0;
                        observableItems.SetRange(InternalGetItemsForGroupBy((T)groupByValue).Select(x => new CategoryMediaItemViewModel(x, searchTermFunction)));
                    }
                    else
                    {
                        // Parses the value to int, boxes it, then unboxes it as T, which succeeds
                        // because T is int on this branch.
                        object groupByValue = new object();
                        groupByValue = int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture);
                        observableItems.SetRange(InternalGetItemsForGroupBy((T)groupByValue).Select(x => new CategoryMediaItemViewModel(x, searchTermFunction)));
                    }
                }
                else
                    observableItems.SetRange(InternalGetItemsForGroupBy(GroupByValue).Select(x => new CategoryMediaItemViewModel(x, searchTermFunction)));
            else
                observableItems.Clear();
        }

        /// <summary>
        /// ToList takes a snapshot, so the set handed to Remove stays fixed even if the selection
        /// changes afterwards.
        /// </summary>
        private void RemoveSelectedItemsOperation()
        {
            if (SelectedItems.Count > 0)
            {
                var itemsToRemove = SelectedItems.Cast<CategoryMediaItemViewModel>().ToList();
                RemoveItemsOperation(itemsToRemove);
            }
        }

        /// <summary>
        /// Keeps only the selected items by removing everything else under the chosen value; with 5
        /// items loaded and 2 selected, 3 are removed. CanCrop ensures at least one item is left to
        /// remove.
        /// </summary>
        private void CropOperation()
        {
            var itemsToRemove = observableItems.Cast<CategoryMediaItemViewModel>().Where(item => !SelectedItems.Contains(item)).ToList();
            RemoveItemsOperation(itemsToRemove);
        }

        /// <summary>
        /// Shared by remove and crop: unwraps each view model to its media item and removes it from
        /// the chosen group value.
        /// </summary>
        private void RemoveItemsOperation(IEnumerable<CategoryMediaItemViewModel> itemsToRemove)
        {
            if (typeof(T) == typeof(int))
            {
                (categoryEdit as IGroupedFilterCategoryEdit<int>).Remove(
                    int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture),
                    itemsToRemove.Select(x => x.WrappedItem));
            }
            else categoryEdit.Remove(GroupByValue, itemsToRemove.Select(x => x.WrappedItem));
        }

        /// <summary>
        /// A cancelled dialog yields false or null, which GetValueOrDefault(false) maps to doing
        /// nothing; all chosen files are added in one asynchronous call.
        /// </summary>
        private void AddFilesOperation()
        {
            var openFile = new OpenFileDialog();
            openFile.Filter = FileFilter.BuildAudioFileFilter(tagReader);
            openFile.FilterIndex = 0;
            openFile.Multiselect = true;
            if (openFile.ShowDialog().GetValueOrDefault(false))
            {
                var media = openFile.FileNames.Select(x => new MediaLocationInfo(x)).ToList();
                if (typeof(T) == typeof(int))
                    (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAdd(
                        int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), media);
                else categoryEdit.AsyncAdd(GroupByValue, media);
            }
        }

        /// <summary>
        /// The chosen folder is passed as a one-element array; nothing happens unless the dialog
        /// returns OK.
        /// </summary>
        private void AddDirectoryOperation()
        {
            var folderBrowser = new FolderBrowserDialog();
            if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var directoryInfo = new DirectoryInfo(folderBrowser.SelectedPath);
                if (typeof(T) == typeof(int))
                    (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAdd(
                        int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), new[] { directoryInfo }, true);
                else categoryEdit.AsyncAdd(GroupByValue, new[] { directoryInfo }, true);
            }
        }

        /// <summary>
        /// Multiselect is left at its default, so one playlist file is added per call.
        /// </summary>
        private void AddPlaylistOperation()
        {
            var openFile = new OpenFileDialog();
            openFile.Filter = FileFilter.BuildPlaylistFileFilter(playlistReader);
            openFile.FilterIndex = 0;
            if (openFile.ShowDialog().GetValueOrDefault(false))
            {
                if (typeof(T) == typeof(int))
                    (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAddPlaylists(
                        int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture),
                        new[] { new MediaLocationInfo(openFile.FileName) });
                else categoryEdit.AsyncAddPlaylists(GroupByValue, new[] { new MediaLocationInfo(openFile.FileName) });
            }
        }

        /// <summary>
        /// Writes every loaded item for the chosen value, not just the selection; ".mil" is the
        /// extension the dialog adds when the user types a name without one.
        /// </summary>
        private void ExportPlaylistOperation()
        {
            var saveFile = new SaveFileDialog();
            saveFile.OverwritePrompt = true;
            saveFile.CheckPathExists = true;
            saveFile.CheckFileExists = false;
            saveFile.DefaultExt = ".mil";
            saveFile.Filter = FileFilter.BuildPlaylistFileFilter(playlistWriter);
            saveFile.FilterIndex = 0;
            if (saveFile.ShowDialog().GetValueOrDefault(false))
            {
                // The list is materialised before the asynchronous write, so later changes to
                // observableItems do not alter what is written.
                var media = observableItems.Select(x => x.WrappedItem).ToList();
                playlistWriter.AsyncWritePlaylist(new FileInfo(saveFile.FileName), media);
            }
        }

        /// <summary>
        /// The selection manager is told about the insert before the queue add starts; the bottom
        /// variant passes the queue's current bottom item, while the top variant passes none.
        /// </summary>
        private void QueueBottomOperation()
        {
            queueSelectionManager.StartUserInsertAction(queue.BottomItem);
            queue.AsyncAddToBottom(SelectedMediaItems);
        }

        private void QueueTopOperation()
        {
            queueSelectionManager.StartUserInsertAction();
            queue.AsyncAddToTop(SelectedMediaItems);
        }

        /// <summary>
        /// The item comes from the command parameter rather than from the selection.
        /// </summary>
        private void EditSingleItemOperation(CategoryMediaItemViewModel item)
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new ItemInfoEditMessage(item.WrappedItem));
        }

        private void EditSelectedItemsOperation()
        {
            var messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Send(new ItemInfoEditMessage(SelectedMediaItems));
        }

        /// <summary>
        /// Deletes from the library by id only after a Yes answer; the count check skips the call
        /// when the selection is empty.
        /// </summary>
        private void RemoveFromAllOperation()
        {
            var messageBoxResult = System.Windows.MessageBox.Show(@"Are you sure you wish to permanently remove these items from the Library and remove it from all other playlists?", @"Permanently Remove Items", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                var selectedMedia = SelectedMediaItems.Select(x => x.MediaItemId).ToList();
                if (selectedMedia.Count > 0)
                    library.Delete(selectedMedia);
            }
        }

        #region Properties

        /// <summary>
        /// Built on first access from the current GroupByValue; a null value gives an empty
        /// collection.
        /// </summary>
        private BufferedObservableCollection<CategoryMediaItemViewModel> _observableItems;
        private BufferedObservableCollection<CategoryMediaItemViewModel> observableItems
        {
            get
            {
                if (_observableItems == null)
                {
                    _observableItems = new BufferedObservableCollection<CategoryMediaItemViewModel>(InternalGetItemsForGroupBy(GroupByValue).Select(x => new CategoryMediaItemViewModel(x, searchTermFunction)));
                }
                return _observableItems;
            }
        }
        /// <summary>
        /// _groupByValues is assigned before GroupByValue is set, so the setter's own read of
        /// GroupByValues finds the collection instead of building it again; the first value becomes
        /// the choice.
        /// </summary>
        private ObservableCollection<T> _groupByValues;
        public ObservableCollection<T> GroupByValues
        {
            get
            {
                if (_groupByValues == null)
                {
                    _groupByValues = new ObservableCollection<T>(treeNode.GroupByValues);
                    GroupByValue = _groupByValues.FirstOrDefault();
                }
                return _groupByValues;
            }
        }

        private Type GroupByValueType
        {
            get { return (((ICategoryTreeNode)treeNode).Category as IGroupedFilterCategory).GroupByValueType; }
        }

        /// <summary>
        /// Setting the value does not reload items; the view must run GetItemsForGroupByCommand, or
        /// a refresh must follow, for the list to match.
        /// </summary>
        public T GroupByValue
        {
            get { return groupByValue; }
            set
            {
                // A null assignment, possible only for reference T, is replaced by the first
                // value, or null when there are none, and is always announced.
                if (value == null && GroupByValues != null)
                {
                    groupByValue = GroupByValues.FirstOrDefault();
                    RaisePropertyChanged("GroupByValue");
                }
                else if (groupByValue == null || groupByValue.CompareTo(value) != 0)
                {
                    groupByValue = value;
                    RaisePropertyChanged("GroupByValue");
                }
            }
        }

        private ListCollectionView _collectionView;
        /// <summary>
        /// Reading this builds observableItems as well if it does not yet exist.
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

        public string SearchTerm
        {
            get { return searchTerm; }
            // Always raises PropertyChanged, even for an unchanged value; items read the term
            // through searchTermFunction.
            set
            {
                searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }

        private IList _selectedItems;
        public override IList SelectedItems
        {
            get { return _selectedItems; }
            // Notifies only when a different list instance is assigned; changes inside the same
            // list raise nothing here.
            protected set
            {
                if (!ReferenceEquals(_selectedItems, value))
                {
                    _selectedItems = value;
                    RaisePropertyChanged("SelectedItems");
                }
            }
        }

        /// <summary>
        /// Every entry in SelectedItems must be a CategoryMediaItemViewModel, since Cast throws on
        /// any other type during enumeration.
        /// </summary>
        public IEnumerable<IMediaItemReadOnly> SelectedMediaItems { get { return SelectedItems.Cast<CategoryMediaItemViewModel>().Select(x => x.WrappedItem); } }

        #endregion

        #region Commands

        public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }

        public SecureRelayCommand GetItemsForGroupByCommand { get; private set; }

        public SecureRelayCommand AddToPlaylistCommand { get; private set; }

        public SecureRelayCommand ClearCommand { get; private set; }

        public SecureRelayCommand CropCommand { get; private set; }

        public SecureRelayCommand RemoveSelectedItemsCommand { get; private set; }

        public SecureRelayCommand RemoveFromAllCommand { get; private set; }

        public SecureRelayCommand AddFilesCommand { get; private set; }

        public SecureRelayCommand AddDirectoryCommand { get; private set; }

        public SecureRelayCommand AddPlaylistCommand { get; private set; }

        public SecureRelayCommand ExportPlaylistCommand { get; private set; }

        public SecureRelayCommand QueueBottomCommand { get; private set; }

        public SecureRelayCommand QueueTopCommand { get; private set; }

        public SecureRelayCommand<CategoryMediaItemViewModel> EditSingleItemCommand { get; private set; }

        public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

        #endregion

        #region Execution Rules

        private bool CanAdd()
        {
            return canAdd;
        }

        /// <summary>
        /// Needs an editable category that allows removal for the chosen value and a non-empty
        /// selection.
        /// </summary>
        private bool CanRemove()
        {
            bool canRemove = false;
            canRemove = (categoryEdit != null && categoryEdit.CanRemove(GroupByValue) && ContainsSelectedItems());
            return canRemove;
        }

        /// <summary>
        /// Like CanRemove, but needs loaded items instead of a selection.
        /// </summary>
        private bool CanClear()
        {
            return (categoryEdit != null && categoryEdit.CanRemove(GroupByValue) && ContainsItems());
        }

        /// <summary>
        /// Reading observableItems here builds it on first use.
        /// </summary>
        private bool ContainsItems()
        {
            return observableItems.Count > 0;
        }

        private bool ContainsSelectedItems()
        {
            return SelectedItems != null && SelectedItems.Count > 0;
        }

        /// <summary>
        /// With 3 selected out of 3 loaded, this is false because cropping would remove nothing.
        /// </summary>
        private bool CanCrop()
        {
            return CanRemove() && ContainsSelectedItems() && SelectedItems.Count < observableItems.Count;
        }

        #endregion

        /// <summary>
        /// A null value short-circuits to an empty sequence, so the tree node is never asked about
        /// null.
        /// </summary>
        private IEnumerable<IMediaItemReadOnly> InternalGetItemsForGroupBy(T groupByValue)
        {
            return groupByValue == null ? Enumerable.Empty<IMediaItemReadOnly>() : treeNode.GetItemsForGroupByValue(groupByValue);
        }

        /// <summary>
        /// Picked by overload resolution when the argument is int; the cast to the int-typed node
        /// matches only when T is int.
        /// </summary>
        private IEnumerable<IMediaItemReadOnly> InternalGetItemsForGroupBy(int groupByValue)
        {
            return (treeNode as IGroupedFilterCategoryTreeNode<int>).GetItemsForGroupByValue(groupByValue);
        }

        #region IDragSource Implementation

        /// <summary>
        /// A drop needs canAdd and either an item list or a file drop; file drops also need the
        /// AddItem permission, and data whose source marker is this same instance is refused, so
        /// dragging a list onto itself does nothing.
        /// </summary>
        private bool CanHandleDrop(IDataObject dragData)
        {
            bool isDropAllowed = canAdd && (dragData.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)) ||
                                            dragData.GetDataPresent(DataFormats.FileDrop));
            if (isDropAllowed && dragData.GetDataPresent(DataFormats.FileDrop))
                isDropAllowed = HasFileDropRights();

            if (isDropAllowed && dragData.GetDataPresent((typeof(GroupedFilterCategoryViewModel))))
            {
                object dragSource = dragData.GetData(typeof(GroupedFilterCategoryViewModel));
                isDropAllowed = !ReferenceEquals(dragSource, this);
            }
            return isDropAllowed;
        }

        /// <summary>
        /// Reads the station's permissions on each call, so a permission change applies to the next
        /// drag.
        /// </summary>
        public bool HasFileDropRights()
        {
            var permissions = ViewModelContainer.Resolve<IStation>().Permissions;
            if (permissions.HasFlag(ResourcePermissions.AddItem))
                return true;
            return false;
        }

        /// <summary>
        /// The selection is copied with ToList, and this instance is stored as the source marker
        /// that CanHandleDrop compares against.
        /// </summary>
        public IDataObject GenerateDragDataObject()
        {
            var list = SelectedMediaItems.ToList();
            var data = new DataObject(typeof(IEnumerable<IMediaItemReadOnly>), list);
            data.SetData(typeof(GroupedFilterCategoryViewModel), this);
            return data;
        }

        /// <summary>
        /// An item list wins when both formats are present; for a file drop, playlists, directories
        /// and files are added in that order, each only when the extractor found some.
        /// </summary>
        public void HandleDrop(DragEventArgs e, DropInfo dropInfo)
        {
            if (CanHandleDrop(e.Data))
            {
                if (e.Data.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)))
                {
                    var mediaItems = (IEnumerable<IMediaItemReadOnly>)e.Data.GetData(typeof(IEnumerable<IMediaItemReadOnly>));
                    if (typeof(T) == typeof(int))
                        (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAdd(int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), mediaItems);
                    else categoryEdit.AsyncAdd(GroupByValue, mediaItems);
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var fileDrop = new FileDropExtractor(playlistReader, e.Data);
                    if (fileDrop.Playlists != null)
                    {
                        if (typeof(T) == typeof(int))
                            (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAddPlaylists(int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), fileDrop.Playlists);
                        else categoryEdit.AsyncAddPlaylists(GroupByValue, fileDrop.Playlists);
                    }
                    if (fileDrop.Directories != null)
                    {
                        if (typeof(T) == typeof(int))
                            (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAdd(int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), fileDrop.Directories, true);
                        else categoryEdit.AsyncAdd(GroupByValue, fileDrop.Directories, true);
                    }
                    if (fileDrop.Files != null)
                    {
                        if (typeof(T) == typeof(int))
                            (categoryEdit as IGroupedFilterCategoryEdit<int>).AsyncAdd(int.Parse(GroupByValue.ToString(), CultureInfo.InvariantCulture), fileDrop.Files);
                        else categoryEdit.AsyncAdd(GroupByValue, fileDrop.Files);
                    }
                }
                else
                {
                    // CanHandleDrop admits only the two formats above.
                    throw new InvalidOperationException("Unsupported drag data");
                }
                // Set only for accepted drops; a refused drop leaves the event unhandled.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows Move for acceptable data and None otherwise, and always marks the event handled.
        /// </summary>
        public void HandleDragEffects(DragEventArgs e)
        {
            if (CanHandleDrop(e.Data))
                e.Effects = DragDropEffects.Move;
            else e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        #endregion
    }
}
