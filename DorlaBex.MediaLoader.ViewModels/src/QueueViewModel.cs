using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using IDataObject = System.Windows.IDataObject;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace DorlaBex.MediaLoader.ViewModels
{
  public sealed class QueueViewModel : ViewModelBase, IDropTarget, IDragSource
  {
    private IScheduleAndRotationManagerReadOnly queueLoopManager;
    private IQueuePlaylist queue;
    private IMediaItemLibrary library;
    private IHistoryList _historyList;
    private ITagReader tagReader;
    private IPlaylistReader playlistReader;
    private IPlaylistWriter playlistWriter;
    private BufferedObservableCollection<QueueItemViewModel> observablePlaylistCollection;
    private Dispatcher mainUIDispatcher;
    private QueueSelectionManager _queueSelectionManager;
    private BufferedObservableCollectionManager _collectionManager;
    private IUnityContainer ViewModelContainer { get { return DependencyInjectionContainer.GetContainer(); } }
    private string searchTerm = string.Empty;
    private ProgressViewModel progressIndicator;
    private IAbortable abortHandle;
    private Func<string> searchTermFunction;
    private IList _selectedItems = null;

    /// <summary>
    /// Indicates whether loop is currently checked
    /// </summary>
    public bool IsLoopChecked
    {
      get
      {
        // Loop state lives in the manager, not in this view model.
        return this.queueLoopManager.LoopQueuePlaylist;
      }
      set
      {
        this.queueLoopManager.LoopQueuePlaylist = value;
        this.RaisePropertyChanged("IsLoopChecked");
      }
    }

    /// <summary>
    /// The current term being used to filter searches
    /// </summary>
    public string SearchTerm
    {
      get
      {
        return this.searchTerm;
      }
      set
      {
        this.searchTerm = value;
        this.RaisePropertyChanged("SearchTerm");
      }
    }

    /// <summary>
    /// For YlSearchProgress indicator
    /// </summary>
    public ProgressViewModel ProgressIndicator
    {
      get
      {
        return this.progressIndicator;
      }

      private set
      {
        this.progressIndicator = value;
        this.RaisePropertyChanged("ProgressIndicator");
      }
    }

    /// <summary>
    /// For YLSearchProgress Abort Button
    /// </summary>
    public IAbortable AbortHandle
    {
      get
      {
        return this.abortHandle;
      }

      private set
      {
        this.abortHandle = value;
        this.RaisePropertyChanged("AbortHandle");
      }
    }

    /// <summary>
    /// Items that are currently selected by the user.
    /// </summary>
    public IList SelectedItems
    {
      get
      {
        return this._selectedItems;
      }

      private set
      {
        // Rebinding the same list is ignored, so the selection manager is configured only when a
        // different list arrives.
        if (!object.ReferenceEquals(this._selectedItems, value))
        {
          this._selectedItems = value;
          // The selection manager is tied to both the bound selection list and the observable
          // collection, and is reconfigured whenever the list is replaced.
          this._queueSelectionManager.Configure(this._selectedItems, this.observablePlaylistCollection);
          this.RaisePropertyChanged("SelectedItems");
        }
      }
    }

    /// <summary>
    /// Returns a list of the items in the same order they were stored in the playlist view.
    /// </summary>
    public IEnumerable<QueueItemViewModel> SortedSelectedItems
    {
      get
      {
        // Before a ListBox attaches its list, SelectedItems may be null. In that case this yields
        // an empty sequence.
        IEnumerable<QueueItemViewModel> selectedItems = this.SelectedItems == null ? Enumerable.Empty<QueueItemViewModel>() : this.SelectedItems.Cast<QueueItemViewModel>();
        return selectedItems.OrderBy(x => x.WrappedItem.Order);
      }
    }

    /// <summary>
    /// Returns a list of the items in the same order they were stored in the playlist view.
    /// </summary>
    public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
    {
      get
      {
        return this.SortedSelectedItems.Select(x => x.WrappedItem.Item);
      }
    }

    /// <summary>
    /// View of the collection associated with the ListBox bound to this model.
    /// </summary>
    public ListCollectionView CollectionView { get; private set; }

    /// <summary>
    /// This command allows the ListBox associated with this viewmodel to attach it's 
    /// selected items list to the selecteditems list on the QueueViewModel
    /// </summary>
    /// <value>Bound to a behavior on the QueueView</value>
    public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }

    /// <summary>
    /// Opens explorer dialog and inserts user files into queue
    /// </summary>
    public SecureRelayCommand AddFilesCommand { get; private set; }

    /// <summary>
    /// Opens explorer dialog and inserts content of a directory into queue
    /// </summary>
    public SecureRelayCommand AddDirectoryCommand { get; private set; }

    /// <summary>
    /// Opens explorer dialog and inserts content of a playlist into queue
    /// </summary>
    public SecureRelayCommand AddPlaylistCommand { get; private set; }

    /// <summary>
    /// Shows a placeholder message in place of the Add To Media Type dialog
    /// </summary>
    public SecureRelayCommand AddToMediaTypeCommand { get; private set; }

    /// <summary>
    /// Within the application, opens the Add To Playlist dialog
    /// </summary>
    public SecureRelayCommand AddToPlaylistCommand { get; private set; }

    /// <summary>
    /// Clears all items from the queue
    /// </summary>
    public SecureRelayCommand ClearCommand { get; private set; }

    /// <summary>
    /// Crops the selected items from the queue
    /// </summary>
    public SecureRelayCommand CropCommand { get; private set; }

    /// <summary>
    /// Edits the tag information of a specific item in the queue
    /// </summary>
    public SecureRelayCommand<QueueItemViewModel> EditSingleItemCommand { get; private set; }

    /// <summary>
    /// Edits the tag information of selected items in the queue
    /// </summary>
    public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

    /// <summary>
    /// Exports the queue into a mil file
    /// </summary>
    public SecureRelayCommand ExportPlaylistCommand { get; private set; }

    /// <summary>
    /// Removes the selected items from queue
    /// </summary>
    public SecureRelayCommand RemoveSelectedItemsCommand { get; private set; }

    /// <summary>
    /// Removes all duplicates of the selected items from queue, preserving one instance
    /// </summary>
    public SecureRelayCommand RemoveDuplicatesCommand { get; private set; }

    /// <summary>
    /// Permanently removes item from library and all playlists. Even removing it from
    /// all timed playlists so that it is guaranteed to never be heard again
    /// </summary>
    public SecureRelayCommand RemoveFromAllCommand { get; private set; }

    /// <summary>
    /// Removes the selected items from queue
    /// </summary>
    public SecureRelayCommand RemoveSelectedItemsFromQueue { get; private set; }

    /// <summary>
    /// Removes the specific item from queue
    /// </summary>
    public SecureRelayCommand<QueueItemViewModel> RemoveSingleItemFromQueue { get; private set; }

    /// <summary>
    /// Shuffles the queue
    /// </summary>
    public SecureRelayCommand ShuffleCommand { get; private set; }

    /// <summary>
    /// Toggles the looping of the queue
    /// </summary>
    public SecureRelayCommand LoopCommand { get; private set; }

    /// <summary>
    /// Updates the status of the selected items from queue
    /// </summary>
    public SecureRelayCommand UpdateStatusCommand { get; private set; }

    /// <summary>
    /// Moves the selected items to the top of the queue
    /// </summary>
    public SecureRelayCommand MoveToTopCommand { get; private set; }

    /// <summary>
    /// Moves the selected items to the bottom of the queue
    /// </summary>
    public SecureRelayCommand MoveToBottomCommand { get; private set; }

    /// <summary>
    /// Moves the selected items to the one position higher in the queue
    /// </summary>
    public SecureRelayCommand MoveUpCommand { get; private set; }

    /// <summary>
    /// Moves the selected items one position lower in the queue
    /// </summary>
    public SecureRelayCommand MoveDownCommand { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public QueueViewModel()
    {
      if (this.IsInDesignMode)
      {
        this.SearchTerm = "bluh";
        IEnumerable<QueueItemViewModel> queueItems = DesignTimeItemsGenerator.GenerateQueueItemViewModels();
        this.observablePlaylistCollection = new BufferedObservableCollection<QueueItemViewModel>(queueItems);
        this.CollectionView = new ListCollectionView(this.observablePlaylistCollection);
        this._queueSelectionManager = new QueueSelectionManager();

        // At design time a mutable list is used so sample items can be added to the selection.
        this.SelectedItems = new List<object>();
        foreach (object queueItem in queueItems.Take(3))
        {
          this.SelectedItems.Add(queueItem);
        }
      }
      else
      {
        this.queue = DependencyInjectionContainer.GetContainer().Resolve<IQueuePlaylist>();
        this.library = DependencyInjectionContainer.GetContainer().Resolve<IMediaItemLibrary>();
        this.tagReader = DependencyInjectionContainer.GetContainer().Resolve<ITagReader>();
        this.playlistReader = DependencyInjectionContainer.GetContainer().Resolve<IPlaylistReader>();
        this.playlistWriter = DependencyInjectionContainer.GetContainer().Resolve<IPlaylistWriter>();
        this.mainUIDispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
        this.queueLoopManager = DependencyInjectionContainer.GetContainer().Resolve<IScheduleAndRotationManagerReadOnly>();
        this._queueSelectionManager = DependencyInjectionContainer.GetContainer().Resolve<QueueSelectionManager>();
        this._historyList = this.ViewModelContainer.Resolve<IHistoryList>();
        this.searchTermFunction = () => this.SearchTerm;
        // Loop changes made elsewhere raise IsLoopChecked here, so the toggle stays in step.
        this.queueLoopManager.PropertyChanged += this.QueueLoopManagerPropertyChangedEventHandler;
        // Every item shares searchTermFunction, so each reads the current search term when asked
        // rather than a copy.
        this.observablePlaylistCollection = new BufferedObservableCollection<QueueItemViewModel>(this.queue.RetrieveItems().Select(x => new QueueItemViewModel(x, this.searchTermFunction)));
        this.CollectionView = new ListCollectionView(this.observablePlaylistCollection);
        this.SelectedItems = new List<QueueItemViewModel>();

        // The collection manager keeps the observable collection in step with the queue on the UI
        // dispatcher. Its selection events go straight to the selection manager.
        this._collectionManager = new BufferedObservableCollectionManager(this.queue, this.observablePlaylistCollection, this.mainUIDispatcher, this.searchTermFunction);
        this._collectionManager.CollectionChanged += this.CollectionManagerCollectionChangedEventHandler;
        this._collectionManager.SelectionChanged += this._queueSelectionManager.BufferedObservableCollectionSelectionChangedEventHandler;

        // Progress and abort come from the queue, so the progress view tracks its asynchronous
        // operations.
        this.ProgressIndicator = new ProgressViewModel(this.mainUIDispatcher, this.queue.Progress);
        this.AbortHandle = this.queue.Abortable;

        // Operational Commands
        this.AttachSelectedItemsListCommand = new RelayCommand<IList>(this.AttachSelectedItemsListOperation);

        // Data Insertion Commands
        this.AddFilesCommand = new SecureRelayCommand(this.AddFilesOperation, null, ResourcePermissions.InsertQueueItems);
        this.AddDirectoryCommand = new SecureRelayCommand(this.AddDirectoryOperation, null, ResourcePermissions.InsertQueueItems);
        this.AddPlaylistCommand = new SecureRelayCommand(this.AddPlaylistOperation, null, ResourcePermissions.InsertQueueItems);

        // Data Retrieval Commands
        this.AddToMediaTypeCommand = new SecureRelayCommand(this.AddToMediaTypeOperation, this.ContainsSelectedItems);
        this.AddToPlaylistCommand = new SecureRelayCommand(this.AddToPlaylistOperation, this.ContainsSelectedItems, ResourcePermissions.RetrievePlaylistItems);

        // Destructive Commands
        this.ClearCommand = new SecureRelayCommand(this.ClearOperation, this.ContainsItems, ResourcePermissions.RemovePlaylistItems);
        this.CropCommand = new SecureRelayCommand(this.CropOperation, this.CanCrop, ResourcePermissions.RemovePlaylistItems);

        // Data Alteration Commands
        this.EditSingleItemCommand = new SecureRelayCommand<QueueItemViewModel>(this.EditSingleItemOperation, this.ContainsSelectedItems, ResourcePermissions.AlterItemInfo);
        this.EditSelectedItemsCommand = new SecureRelayCommand(this.EditSelectedItemsOperation, this.ContainsSelectedItems, ResourcePermissions.AlterItemInfo);
        // Export has no permission argument and depends only on the queue having items.
        this.ExportPlaylistCommand = new SecureRelayCommand(this.ExportPlaylistOperation, this.ContainsItems);
        this.RemoveSelectedItemsCommand = new SecureRelayCommand(this.RemoveSelectedItemsOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        this.RemoveDuplicatesCommand = new SecureRelayCommand(this.RemoveDuplicatesOperation, this.ContainsItems, ResourcePermissions.RemovePlaylistItems);
        this.RemoveFromAllCommand = new SecureRelayCommand(this.RemoveFromAllOperation, this.ContainsSelectedItems, ResourcePermissions.RemoveItems);
        // Shuffle, moves and loop are gated by the RemovePlaylistItems permission.
        this.ShuffleCommand = new SecureRelayCommand(this.ShuffleOperation, this.ContainsItems, ResourcePermissions.RemovePlaylistItems);
        this.UpdateStatusCommand = new SecureRelayCommand(this.UpdateSelectedItemsStatus);
        this.RemoveSelectedItemsFromQueue = new SecureRelayCommand(this.RemoveSelectedItemsOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        // Removing a single item has no canExecute check, so it needs only the permission.
        this.RemoveSingleItemFromQueue = new SecureRelayCommand<QueueItemViewModel>(this.RemoveSingleItemFromQueueOperation, null, ResourcePermissions.RemovePlaylistItems);

        // Move Commands
        this.MoveToTopCommand = new SecureRelayCommand(this.MoveItemsToTopOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        this.MoveToBottomCommand = new SecureRelayCommand(this.MoveItemsToBottomOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        this.MoveUpCommand = new SecureRelayCommand(this.MoveItemsUpOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        this.MoveDownCommand = new SecureRelayCommand(this.MoveItemsDownOperation, this.ContainsSelectedItems, ResourcePermissions.RemovePlaylistItems);
        // The loop action does nothing. The command exists so the loop button and its options are
        // gated by permission.
        this.LoopCommand = new SecureRelayCommand(this.DummyLoopOperation, null, ResourcePermissions.RemovePlaylistItems);

        // ETAs are computed once at start. Later updates come from collection change events.
        this.UpdateEta();
      }
    }

    /// <summary>
    /// In the case of an insertion the user will probably be able to interact via drag and drop. In the event
    /// that the user interacts with the queue list before the service call finishes we will stop manually selecting
    /// inserted items.
    /// </summary>
    public void StopUserInsertAction()
    {
      this._queueSelectionManager.StopUserInsertAction();
    }

    /// <summary>
    /// Handles collectionchanged event assuring that updateEta get executed on the UI thread
    /// </summary>
    private void CollectionManagerCollectionChangedEventHandler(object sender, EventArgs e)
    {
      // The collection manager may raise this off the UI thread. EtaDate is set on bound items, so
      // the update is queued on the main dispatcher.
      this.mainUIDispatcher.BeginInvoke(new Action(this.UpdateEta));
    }
    
    /// <summary>
    /// Handles events when other components change the Loop state
    /// </summary>
    private void QueueLoopManagerPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
    {
      // The property name is matched exactly and case-sensitively.
      if (e.PropertyName.Equals("LoopQueuePlaylist", StringComparison.Ordinal))
      {
        this.RaisePropertyChanged("IsLoopChecked");
      }
    }

    /// <summary>
    /// Dummy Method added simply to enable Loop button on view and all it's popup options
    /// </summary>
    private void DummyLoopOperation()
    {
    }

    /// <summary>
    /// Attach the list of selected items that the containing list of the passed in list has to our SelectedItems
    /// </summary>
    /// <param name="selectedItems">IList returned from a SelectedItems property on a ListBox</param>
    private void AttachSelectedItemsListOperation(IList selectedItems)
    {
      this.SelectedItems = selectedItems;
    }

    /// <summary>
    /// Opens the Add Files Dialog, and inserts the selected file(s)
    /// </summary>
    private void AddFilesOperation()
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = FileFilter.BuildAudioFileFilter(this.tagReader);
      // FilterIndex 0 selects the first filter.
      dialog.FilterIndex = 0;
      dialog.Multiselect = true;
      if (dialog.ShowDialog().GetValueOrDefault(false))
      {
        // All chosen files are inserted after the current bottom item in one call.
        var mediaLocationInfos = dialog.FileNames.Select(x => new MediaLocationInfo(x)).ToList();
        string rawLocation = mediaLocationInfos.Select(x => x.RawMediaLocation).FirstOrDefault();
        this._queueSelectionManager.StartUserInsertAction(rawLocation);
        this.queue.AsyncInsert(mediaLocationInfos, this.queue.BottomItem);
      }
    }

    /// <summary>
    /// Opens the Add Directory Dialog, and inserts all supported files within the selected folder
    /// </summary>
    private void AddDirectoryOperation()
    {
      FolderBrowserDialog dialog = new FolderBrowserDialog();
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        DirectoryInfo directory = new DirectoryInfo(dialog.SelectedPath);
        // The bottom item is read once, so selection tracking and the insert share the same
        // anchor.
        IOrderedMediaItem bottomQueueItem = this.queue.BottomItem;
        this._queueSelectionManager.StartUserInsertAction(bottomQueueItem);
        this.queue.AsyncInsert(new DirectoryInfo[] { directory }, true, bottomQueueItem);
      }
    }

    /// <summary>
    /// Opens the Add Playlist Dialog, and inserts all supported files within the selected playlist
    /// </summary>
    private void AddPlaylistOperation()
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = FileFilter.BuildPlaylistFileFilter(this.playlistReader);
      dialog.FilterIndex = 0;
      if (dialog.ShowDialog().GetValueOrDefault(false))
      {
        IOrderedMediaItem bottomQueueItem = this.queue.BottomItem;
        this._queueSelectionManager.StartUserInsertAction(bottomQueueItem);
        this.queue.AsyncInsertPlaylists(new MediaLocationInfo[] { new MediaLocationInfo(dialog.FileName) }, bottomQueueItem);
      }
    }

    /// <summary>
    /// Shows a placeholder message in place of the Add To MediaType Dialog
    /// </summary>
    private void AddToMediaTypeOperation()
    {
      MessageBox.Show("Here Be Dragons!");
    }

    /// <summary>
    /// Opens the Add To Playlist Dialog
    /// </summary>
    private void AddToPlaylistOperation()
    {
      Messenger messenger = this.ViewModelContainer.Resolve<Messenger>();
      messenger.Send<AddToPlaylistMessage>(new AddToPlaylistMessage(this.SelectedMediaItems));
    }

    /// <summary>
    /// Clears the Queue
    /// </summary>
    private void ClearOperation()
    {
      // The insert action is stopped before clearing, so pending inserted-item selection does not
      // target removed items. The local collection empties at once, ahead of the asynchronous
      // clear.
      this._queueSelectionManager.StopUserInsertAction();
      this.observablePlaylistCollection.Clear();
      this.queue.AsyncClear();
    }

    /// <summary>
    /// Crops the selected items from the queue
    /// </summary>
    private void CropOperation()
    {
      // Crop removes every item in the view that is not selected. CanCrop keeps it from running
      // with nothing selected or with everything selected.
      List<QueueItemViewModel> toRemove = this.CollectionView.Cast<QueueItemViewModel>().Where(item => !this.SelectedItems.Contains(item)).ToList();
      this.RemoveItemsOperation(toRemove);
    }

    /// <summary>
    /// Opens the Edit Item Dialog
    /// </summary>
    private void EditSingleItemOperation(QueueItemViewModel item)
    {
      Messenger messenger = this.ViewModelContainer.Resolve<Messenger>();
      messenger.Send<ItemInfoEditMessage>(new ItemInfoEditMessage(item.WrappedItem.Item));
    }

    /// <summary>
    /// Opens the Edit Item Dialog with all selected items' tag information
    /// </summary>
    private void EditSelectedItemsOperation()
    {
      Messenger messenger = this.ViewModelContainer.Resolve<Messenger>();
      messenger.Send<ItemInfoEditMessage>(new ItemInfoEditMessage(this.SelectedMediaItems));
    }

    /// <summary>
    /// Exports the queue as a *.mil
    /// </summary>
    private void ExportPlaylistOperation()
    {
      SaveFileDialog dialog = new SaveFileDialog();
      // The save dialog asks before overwriting and requires an existing folder, but the file
      // itself may be new.
      dialog.OverwritePrompt = true;
      dialog.CheckPathExists = true;
      dialog.CheckFileExists = false;
      dialog.DefaultExt = ".mil";
      dialog.Filter = FileFilter.BuildPlaylistFileFilter(this.playlistWriter);
      dialog.FilterIndex = 0;
      if (dialog.ShowDialog().GetValueOrDefault(false))
      {
        // Export writes the queue service's current items, not the filtered view.
        this.playlistWriter.AsyncWritePlaylist(new FileInfo(dialog.FileName), this.queue.RetrieveItems().Select(i => i.Item));
      }
    }

    /// <summary>
    /// Removes the selected items from the queue
    /// </summary>
    private void RemoveSelectedItemsOperation()
    {
      this._queueSelectionManager.StopUserInsertAction();
      // An empty selection sends nothing to the queue.
      if (this.SelectedItems.Count > 0)
      {
        this.RemoveItemsOperation(this.SelectedItems.Cast<QueueItemViewModel>().ToList());
      }
    }

    /// <summary>
    /// Remove items from queue
    /// </summary>
    /// <param name="itemsToRemove">Items to be removed from queue</param>
    private void RemoveItemsOperation(List<QueueItemViewModel> itemsToRemove)
    {
      this._queueSelectionManager.StopUserInsertAction();
      // When every item is being removed, a clear is sent to the service instead of a per-item
      // removal.
      if (itemsToRemove.Count == this.observablePlaylistCollection.Count)
      {
        // don't ask the Service to do a move operation on all items, just tell it to clear them.
        this.ClearOperation();
      }
      else
      {
        // Items are removed locally first so the list updates before the asynchronous service call
        // completes.
        this.observablePlaylistCollection.RemoveRange(itemsToRemove);
        IEnumerable<IOrderedMediaItem> wrappedItems = itemsToRemove.Select(item => item.WrappedItem);
        this.queue.AsyncRemove(wrappedItems);
      }
    }

    /// <summary>
    /// Removes all duplicates from the queue of the selected items
    /// </summary>
    private void RemoveDuplicatesOperation()
    {
      this._queueSelectionManager.StopUserInsertAction();
      // Duplicates are found among the selected items. The command's guard checks for any queue
      // items, not for a selection.
      this.queue.AsyncRemoveDuplicates(this.SelectedItems.Cast<QueueItemViewModel>().Select(x => x.WrappedItem));
    }

    /// <summary>
    /// Permanently removes item from library and all playlists
    /// </summary>
    private void RemoveFromAllOperation()
    {
      this._queueSelectionManager.StopUserInsertAction();
      MessageBoxResult result = MessageBox.Show(
        "Are you sure you wish to permanently remove these items from the Library and remove it from all other playlists?",
        "Permanently Remove Items",
        MessageBoxButton.YesNo,
        MessageBoxImage.Exclamation);

      if (result == MessageBoxResult.Yes)
      {
        // Library deletion happens only after a Yes answer and only when at least one id was
        // collected.
        var itemGuids = this.SelectedMediaItems.Select(x => x.MediaItemId).ToList();
        if (itemGuids.Count > 0)
        {
          this.library.Delete(itemGuids);
        }
      }
    }

    /// <summary>
    /// Shuffles all items in the queue
    /// </summary>
    private void ShuffleOperation()
    {
      this._queueSelectionManager.StopUserInsertAction();
      this.queue.AsyncShuffle();
    }

    /// <summary>
    /// Remove a single item from the queue operation
    /// </summary>
    /// <param name="queueItem">The queueItem that is bound to the playbutton press</param>
    private void RemoveSingleItemFromQueueOperation(QueueItemViewModel queueItem)
    {
      this.RemoveItemsOperation(new QueueItemViewModel[] { queueItem }.ToList());
    }

    /// <summary>
    /// Sets all the selected items to the top of the queue
    /// </summary>
    private void MoveItemsToTopOperation()
    {
      this.queue.MoveToTop(this.SortedSelectedItems.Select(x => x.WrappedItem));
    }

    /// <summary>
    /// Sets all the selected items to the bottom of the queue
    /// </summary>
    private void MoveItemsToBottomOperation()
    {
      this.queue.MoveToBottom(this.SortedSelectedItems.Select(x => x.WrappedItem));
    }

    /// <summary>
    /// Shared Code between Move Up and Move Down functions
    /// </summary>
    /// <param name="downDirection">Direction a true value indicates a down movement</param>
    private void MoveItems(bool downDirection)
    {
      // The selection is ordered by queue Order so that its head is the topmost selected item.
      List<QueueItemViewModel> sortedSelection = this.SortedSelectedItems.ToList();
      List<QueueItemViewModel> fullQueueList = this.observablePlaylistCollection.OrderBy(x => x.WrappedItem.Order).ToList();
      QueueItemViewModel selectionHead = sortedSelection.FirstOrDefault();
      IOrderedMediaItem moveInsertPosition = null;
      
      // Shift the head's index by one in the move direction. Clamping at 0 keeps an upward move of
      // the top item in range. For example, in A B C D E with C selected, moving up gives 2 - 1 =
      // 1 and moving down gives 2 + 1 = 3.
      int directionAdjustment = downDirection ? 1 : -1;
      int desiredInsertIndex = fullQueueList.IndexOf(selectionHead);
      desiredInsertIndex += directionAdjustment;
      desiredInsertIndex = Math.Max(desiredInsertIndex, 0);

      // IndexOutOfRangeException guard.
      // If desiredIndex is within bounds of fullqueuelist find an item at desiredInsertIndex - 1
      // If that item doesn't exist set it to null and code will automatically move items up
      if (desiredInsertIndex < this.CollectionView.Count)
      {
        // The anchor is taken from the queue with the selection excluded, at desiredInsertIndex -
        // 1. In A B C D E with C selected, the unselected list is A B D E. Up (1) picks A and down
        // (3) picks D. Index 0 leaves the anchor null.
        if (desiredInsertIndex > 0)
        {
          // Contains is checked per item, so this pass costs items times selection size.
          moveInsertPosition = fullQueueList.Where(x => !sortedSelection.Contains(x)).Skip(desiredInsertIndex - 1).Select(x => x.WrappedItem).FirstOrDefault();
        }

        // Moving down with no anchor found falls back to the last item in the queue.
        if (downDirection && moveInsertPosition == null)
        {
          moveInsertPosition = fullQueueList.Select(x => x.WrappedItem).LastOrDefault();
        }
        
        this.queue.Move(sortedSelection.Select(x => x.WrappedItem), moveInsertPosition);
      }

      this.CollectionView.CancelEdit();
    }

    /// <summary>
    /// Calls the shared MoveItems method with the up direction
    /// </summary>
    private void MoveItemsUpOperation()
    {
      this.MoveItems(false);
    }

    /// <summary>
    /// Calls the shared MoveItems method with the down direction
    /// </summary>
    private void MoveItemsDownOperation()
    {
      this.MoveItems(true);
    }

    #region CanExecute Checks

    /// <summary>
    /// Checks whether there are selected items
    /// </summary>
    private bool ContainsSelectedItems()
    {
      // Callers rely on SelectedItems having been attached, since Count is read directly.
      return this.SelectedItems.Count > 0;
    }

    // Hack: Implemented entirely for RelayCommandParameter programming model
    private bool ContainsSelectedItems(QueueItemViewModel item)
    {
      return this.SelectedItems.Count > 0;
    }

    /// <summary>
    /// Checks whether there are any items
    /// </summary>
    private bool ContainsItems()
    {
      return this.observablePlaylistCollection.Count > 0;
    }

    /// <summary>
    /// Determines whether the current CropOperation would do anything
    /// </summary>
    private bool CanCrop()
    {
      // Crop is offered only when some items, but not all, are selected.
      return this.ContainsSelectedItems() && this.SelectedItems.Count < this.observablePlaylistCollection.Count;
    }

    /// <summary>
    /// just a hook between crappy framework
    /// </summary>
    private void UpdateSelectedItemsStatus()
    {
    }
    #endregion

    /// <summary>
    /// Updates the estimated time of playing for each item in queue
    /// </summary>
    private void UpdateEta()
    {
      // Start ETAs from now unless the last history item gives a better estimate of when the
      // current track ends.
      DateTime futureOutTime = System.DateTime.UtcNow;
      IHistoryItemImmutable lastHistoryItem = this._historyList.RetrieveItems().LastOrDefault();
      if (lastHistoryItem != null && lastHistoryItem.Duration != null)
      {
        // The current track's end is its play start plus its duration. For example, a track played
        // at 10:00:00 lasting 3:30 ends at 10:03:30.
        futureOutTime = lastHistoryItem.DatePlayed.Add(lastHistoryItem.Duration.Value);
        TimeSpan diff = DateTime.UtcNow - futureOutTime;
        // Allow up to 20 s past the computed end before falling back to now. With an end of
        // 10:03:30, a now of 10:03:40 (10 s late) keeps 10:03:30, while 10:04:00 (30 s late) uses
        // now. A negative diff means the track is still playing, so the future end time is kept.
        if (diff > TimeSpan.FromSeconds(20))
        {
          futureOutTime = System.DateTime.UtcNow;
        }
      }

      // Calculate the future track out time for each track in the play queue.
      TimeSpan currentTotal = new TimeSpan(0, 0, 0);
      // ETAs follow the order of the observable collection. Each item gets the start time plus the
      // durations of all items before it.
      foreach (QueueItemViewModel item in this.observablePlaylistCollection)
      {
        // Set before adding this item's own duration, so the ETA marks when the item starts. For
        // example, tracks of 3:00 and 4:00 after an end of 10:03:30 get 10:03:30 and 10:06:30.
        item.EtaDate = futureOutTime.Add(currentTotal);
        TimeSpan? itemDuration = item.WrappedItem.Item.Duration;
        // An item with no duration adds nothing, so it shares its start time with the next item.
        if (itemDuration != null)
        {
          currentTotal = currentTotal.Add(itemDuration.Value);
        }
      }
    }

    /// <summary>
    /// Public interface to DropInfo target
    /// </summary>
    /// <param name="dragData">Data coming from drag Event</param>
    /// <returns>True if the data that the drag event is dragging over can be handled. False otherwise.</returns>
    private static bool CanHandleDrop(IDataObject dragData)
    {
      return dragData.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)) || dragData.GetDataPresent(DataFormats.FileDrop);
    }

    /// <summary>
    /// Given a droptarget from the drop info provided by the drag and drop API calculate the
    /// IOrderedMediaItem that is immediately above the drag targets IOrderedMediaItem. If the list is
    /// to be dropped at the bottom return the playlists bottom most item.
    /// </summary>
    /// <param name="dropInfo">DropInformation</param>
    /// <returns>The MediaItem that the dragged item should be inserted BEFORE</returns>
    private IOrderedMediaItem CalculateDropPosition(DropInfo dropInfo)
    {
      IOrderedMediaItem moveInsertPosition = null;

      if (dropInfo != null && dropInfo.DropTarget != null)
      {
        // Drop targets in this list are expected to be QueueItemViewModel instances.
        QueueItemViewModel dropTarget = dropInfo.DropTarget as QueueItemViewModel;
        moveInsertPosition = dropTarget.WrappedItem;

        // Dropping onto an item anchors on the item one position above it. For example, dropping
        // on index 3 anchors on index 2. Dropping on the first item gives -1, which becomes a null
        // anchor.
        if (!dropInfo.DroppedAtBottom)
        {
          // Move insert position is one up from the place where it was dropped
          List<IOrderedMediaItem> queueItems = this.queue.RetrieveItems().ToList();
          int desiredInsertIndex = queueItems.IndexOf(moveInsertPosition) - 1;
          if (desiredInsertIndex >= 0 && desiredInsertIndex < queueItems.Count)
          {
            moveInsertPosition = queueItems[desiredInsertIndex];
          }
          else
          {
            moveInsertPosition = null;
          }
        }
      }
      else
      {
        // With no target, the anchor is the last queue item, so the drop appends. An empty queue
        // yields null.
        moveInsertPosition = this.queue.RetrieveItems().LastOrDefault();
      }
      
      return moveInsertPosition;
    }

    /// <summary>
    /// Public interface to DropInfo target
    /// </summary>
    /// <returns>The MediaItems being dragged</returns>
    public IDataObject GenerateDragDataObject()
    {
      // Drag data follows queue order, not the order in which items were clicked.
      List<QueueItemViewModel> list = this.SortedSelectedItems.ToList();
      // Two formats are offered. The queue item form lets drops on this list reorder items. The
      // media item form lets other targets receive the underlying items.
      DataObject dataObject = new DataObject(typeof(IEnumerable<QueueItemViewModel>), list);
      dataObject.SetData(typeof(IEnumerable<IMediaItemReadOnly>), list.Select(x => x.WrappedItem.Item));
      return dataObject;
    }

    /// <summary>
    /// Public interface to DropInfo target
    /// </summary>
    /// <param name="e">Drop event with payload</param>
    /// <param name="dropInfo">Additional information concerning drop event</param>
    public void HandleDrop(DragEventArgs e, DropInfo dropInfo)
    {
      if (CanHandleDrop(e.Data))
      {
        // Queue items are checked first because internal drags also carry
        // IEnumerable<IMediaItemReadOnly>. Checking them first makes an internal drag move its
        // items rather than insert copies.
        if (e.Data.GetDataPresent(typeof(IEnumerable<QueueItemViewModel>)))
        {
          IOrderedMediaItem moveInsertPosition = this.CalculateDropPosition(dropInfo);
          IEnumerable<QueueItemViewModel> items = (IEnumerable<QueueItemViewModel>)e.Data.GetData(typeof(IEnumerable<QueueItemViewModel>));
          List<IOrderedMediaItem> itemsToMove = items.Select(x => x.WrappedItem).ToList();
          this.queue.AsyncMove(itemsToMove, moveInsertPosition);
        }
        else if (e.Data.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)))
        {
          IOrderedMediaItem moveInsertPosition = this.CalculateDropPosition(dropInfo);
          IEnumerable<IMediaItemReadOnly> items = (IEnumerable<IMediaItemReadOnly>)e.Data.GetData(typeof(IEnumerable<IMediaItemReadOnly>));
          this._queueSelectionManager.StartUserInsertAction(moveInsertPosition);
          this.queue.AsyncInsert(items, moveInsertPosition);
        }
        else if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
          // File drops do not go through a SecureRelayCommand, so the station's insert permission
          // is checked here.
          if (this.HasFileDropRights())
          {
            // Playlists, directories and files from one drop all use the same anchor, and each
            // group starts its own insert action.
            IOrderedMediaItem moveInsertPosition = this.CalculateDropPosition(dropInfo);
            FileDropExtractor extractor = new FileDropExtractor(this.playlistReader, e.Data);
            if (extractor.Playlists != null)
            {
              this._queueSelectionManager.StartUserInsertAction(moveInsertPosition);
              this.queue.AsyncInsertPlaylists(extractor.Playlists, moveInsertPosition);
            }

            if (extractor.Directories != null)
            {
              this._queueSelectionManager.StartUserInsertAction(moveInsertPosition);
              this.queue.AsyncInsert(extractor.Directories, true, moveInsertPosition);
            }

            if (extractor.Files != null)
            {
              List<MediaLocationInfo> tracks = extractor.Files.ToList();
              // The first dropped file's location identifies the insert for selection tracking. It
              // is null when the list is empty.
              string rawLocation = tracks.Select(x => x.RawMediaLocation).FirstOrDefault();
              this._queueSelectionManager.StartUserInsertAction(rawLocation);
              this.queue.AsyncInsert(tracks, moveInsertPosition);
            }
          }
        }
        else
        {
          // CanHandleDrop admits only the formats above, so this branch is reached only if those
          // checks diverge.
          throw new InvalidOperationException("Unsupported drag data");
        }

        // Only drops this view model processed are marked handled. Other drops pass on to other
        // handlers.
        e.Handled = true;
      }
    }

    /// <summary>
    /// Public interface to DropInfo target
    /// </summary>
    public void HandleDragEffects(DragEventArgs e)
    {
      if (CanHandleDrop(e.Data))
      {
        // Every accepted payload shows the Move effect, including external file drops.
        e.Effects = DragDropEffects.Move;
      }
      else
      {
        e.Effects = DragDropEffects.None;
      }

      e.Handled = true;
    }
    
    /// <summary>
    /// Check against the permissions on the Station to determine whether File Drop should be enabled
    /// </summary>
    /// <returns>Whether the queue should have access to the file drop functionality</returns>
    public bool HasFileDropRights()
    {
      IStation station = this.ViewModelContainer.Resolve<IStation>();
      ResourcePermissions resourcePermissions = station.Permissions;
      // Only the InsertQueueItems flag matters here, and other permission bits are ignored.
      if (resourcePermissions.HasFlag(ResourcePermissions.InsertQueueItems))
      {
        return true;
      }
      else
      {
        return false;
      }
    }
  }
}
