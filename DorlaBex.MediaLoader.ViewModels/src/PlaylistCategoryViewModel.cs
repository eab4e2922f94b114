/*
 * Presents one playlist category from the category tree to a WPF view: it wraps the category's
 * items in a buffered observable collection and a ListCollectionView, tracks the user's selection,
 * and exposes commands that open dialogs, send messenger messages, or start asynchronous work on
 * the category, the library or the shared queue. Services are resolved from ViewModelContainer in
 * the constructor, which throws on the first one that is null. The item collection, its collection
 * manager and the default selection list are built lazily, and the first read of observableItems
 * also builds the manager that feeds selection changes to the selection manager. Clear and remove
 * update the local collection under observableItemsLocker before the category applies the change
 * asynchronously, while reorders go straight to the category. Drag and drop distinguishes reorders
 * within this category, media items from elsewhere, and file drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Microsoft.Win32;
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace DorlaBex.MediaLoader.ViewModels
{
   public sealed partial class PlaylistCategoryViewModel :
      CategoryTreeNodeModifiableViewModel, 
      IDataErrorInfo, 
      IDragSource,
      IDropTarget
   {
      #region Fields

      /// <summary>
      /// Services resolved from ViewModelContainer in the constructor; construction fails if any of
      /// them is null, so later code uses them without checks.
      /// </summary>
      private IMediaItemLibrary library;
      private ITagReader tagReader;
      private IPlaylistReader playlistReader;
      private IPlaylistWriter playlistWriter;
      private IQueuePlaylist queue;

      /// <summary>
      /// The node's category cast with 'as'; the constructor reads Progress and Abortable from it,
      /// so the node must hold an IPlaylistCategory.
      /// </summary>
      private IPlaylistCategory playlistCategory;
      /// <summary>
      /// Local copy of the category name; the rename editor binds to it, and it is refreshed from
      /// base.Name when the category reports a Name change.
      /// </summary>
      private string name;

      /// <summary>
      /// Guards the Clear, RemoveRange and Count calls on observableItems made from this class.
      /// </summary>
      private object observableItemsLocker = new object();
      private BufferedObservableCollection<PlaylistCategoryItemViewModel> _observableItems;

      private Dispatcher mainUIDispatcher;

      private MediaItemExtractor mediaItemExtractor;
      private PlaylistCategoryObservableCollectionManager _collectionManager;
      private readonly PlaylistCategorySelectionManager selectionManager;
      private QueueSelectionManager queueSelectionManager;

      private INotifiableProgress progressIndicator;
      private IAbortable abortHandle;
      private string status = String.Empty;
      private string searchTerm = String.Empty;
      /// <summary>
      /// Returns the current SearchTerm; handed to every item view model and to the collection
      /// manager so they can read the term as it is at that moment rather than a copy.
      /// </summary>
      private Func<string> searchTermFunction;

      /// <summary>
      /// Rename state: IsInEditMode shows the editor, KeepFocus is set when the typed name is
      /// rejected.
      /// </summary>
      private bool isInEditMode;
      private bool keepFocus;

      private ListCollectionView _collectionView;
      private IList _selectedItems;

      /// <summary>
      /// The tree node itself; DeleteOperation calls Delete on it.
      /// </summary>
      public ICategoryTreeNodeModifiable PlaylistCategoryNode;
      /// <summary>
      /// Drag source for the category name; CanHandleDrop also compares against it to refuse
      /// dropping this category's name onto its own list.
      /// </summary>
      private readonly PlaylistCategoryNameDragSource _nameDragSource;

      #endregion

      /// <summary>
      /// Builds one PlaylistCategoryItemViewModel per category item on first read. _observableItems
      /// is assigned before collectionManager is touched, so when the manager's getter reads
      /// observableItems it gets this collection instead of recursing.
      /// </summary>
      private BufferedObservableCollection<PlaylistCategoryItemViewModel> observableItems
      {
         get
         {
            if (_observableItems == null)
            {
               _observableItems = new BufferedObservableCollection<PlaylistCategoryItemViewModel>(
                  playlistCategory.Items.Select(x => new PlaylistCategoryItemViewModel(x, this.searchTermFunction)));

               // The ToString result is discarded; reading the property is what forces the manager
               // to be created and subscribed.
               this.collectionManager.ToString(); //initializes the collection manager
            }
            return _observableItems;
         }
      }

      /// <summary>
      /// Within this class it is read only from the observableItems getter, after _observableItems
      /// is set, so exactly one manager is built and it wraps the same collection the view sees.
      /// </summary>
      private PlaylistCategoryObservableCollectionManager collectionManager
      {
         get
         {
            if (_collectionManager == null)
            {
         
               this._collectionManager = new PlaylistCategoryObservableCollectionManager(
                  playlistCategory,
                  this.observableItems,
                  mainUIDispatcher, this.searchTermFunction);
               // Selection changes raised by the manager are forwarded to the selection manager,
               // which is why selectionManager must be assigned before observableItems is first
               // read.
               this._collectionManager.SelectionChanged += this.selectionManager.BufferedObservableCollectionSelectionChangedEventHandler;
            }
            return this._collectionManager;
         }
      }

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
      /// Created on first read over observableItems; Crop, MoveItems and CancelEdit work through
      /// this view.
      /// </summary>
      public ListCollectionView CollectionView
      {
         get
         {
            if (_collectionView == null)
            {
               this._collectionView = new ListCollectionView(this.observableItems);
            }

            return this._collectionView;
         }
      }

      public IEnumerable<PlaylistCategoryItemViewModel> Items
      {
         // ToList returns a new list, so callers hold a snapshot that later collection changes do
         // not affect.
         get { return observableItems.ToList(); }
      }
      
      /// <summary>
      /// Until the view attaches its own list, a private empty list is created and registered with
      /// the selection manager, so predicates such as ContainsSelectedItems work before any
      /// binding.
      /// </summary>
      public IList SelectedItems
      {
         get
         {
            if (this._selectedItems == null)
            {
               this._selectedItems = new List<PlaylistCategoryItemViewModel>();
               this.selectionManager.Configure(this._selectedItems, this.observableItems);
            }
            return this._selectedItems;
         }
         // The selection manager is reconfigured only when a different list object arrives;
         // passing the same list again does nothing.
         private set
         {
            if (!Object.ReferenceEquals(this._selectedItems, value))
            {
               this._selectedItems = value;
               this.selectionManager.Configure(this._selectedItems, this.observableItems);
               this.RaisePropertyChanged("SelectedItems");
            }  
         }
      }

      /// <summary>
      /// Orders by the items' Order, not by the order they were clicked; selecting items with
      /// orders 5, 2 and 9 yields 2, 5, 9. The query reruns on every enumeration.
      /// </summary>
      public IEnumerable<PlaylistCategoryItemViewModel> SortedSelectedItems
      {
         get
         {
            return this.SelectedItems.Cast<PlaylistCategoryItemViewModel>().OrderBy(x => x.WrappedItem.Order);
         }
      }

      public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
      {
         get { return this.SortedSelectedItems.Select(x => x.WrappedItem.Item); }
      }

      public IPlaylistCategory PlaylistCategory { get; private set; }

      public string Status
      {
         get { return this.status; }
         private set
         {
            this.status = value;
            this.RaisePropertyChanged("Status");
         }
      }

      /// <summary>
      /// Read through searchTermFunction by the item view models and the collection manager.
      /// </summary>
      public string SearchTerm
      {
         get { return this.searchTerm; }
         set
         {
            this.searchTerm = value;
            this.RaisePropertyChanged("SearchTerm");
         }
      }

      public INotifiableProgress ProgressIndicator
      {
         get { return this.progressIndicator; }
         private set
         {
            this.progressIndicator = value;
            this.RaisePropertyChanged("ProgressIndicator");
         }
      }

      public IAbortable AbortHandle
      {
         get { return this.abortHandle; }
         private set
         {
            this.abortHandle = value;
            this.RaisePropertyChanged("AbortHandle");
         }
      }

      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      public IOrderedMediaItem ItemBeforeDrop { get; set; }

      public bool IsInEditMode
      {
         get { return this.isInEditMode; }
         set
         {
            // Raises IsInEditMode only when the value actually changes, unlike KeepFocus which
            // raises on every set.
            if (this.isInEditMode != value)
            {
               this.isInEditMode = value;
               this.RaisePropertyChanged("IsInEditMode");
            }
         }
      }

      public bool KeepFocus
      {
         get { return this.keepFocus; }
         set
         {
            this.keepFocus = value;
            this.RaisePropertyChanged("KeepFocus");
         }
      }


      public IDragSource NameDragSource
      {
         get { return this._nameDragSource; }
      }

      #region Commands

      //here is an explanation for why the command below is public settable instead of public getable only.
      //http://stackoverflow.com/questions/13234558/why-does-this-relaycommand-property-need-setter-to-bind
      //
      //In short, when creating a Binding, WPF will first check if the source property is getable only
      //and if it is then throw an exception even in the case when the binding only flows in one direction
      //(source to target).

      public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }

      /// <summary>
      /// Built in the constructor from an execute method, an optional can-execute predicate (null
      /// where none is given) and, for most, a ResourcePermissions flag.
      /// </summary>
      public SecureRelayCommand AddFilesCommand { get; private set; }
      public SecureRelayCommand AddDirectoryCommand { get; private set; }
      public SecureRelayCommand AddPlaylistCommand { get; private set; }

      public SecureRelayCommand AddToMediaTypeCommand { get; private set; }
      public SecureRelayCommand AddToPlaylistCommand { get; private set; }
      public SecureRelayCommand AddCategoryToPlaylistCommand { get; private set; }

      public SecureRelayCommand ClearCommand { get; private set; }
      public SecureRelayCommand CropCommand { get; private set; }

      public SecureRelayCommand ExportPlaylistCommand { get; private set; }

      public SecureRelayCommand QueueBottomCommand { get; private set; }
      public SecureRelayCommand QueueTopCommand { get; private set; }

      public SecureRelayCommand QueueCategoryBottomCommand { get; private set; }
      public SecureRelayCommand QueueCategoryTopCommand { get; private set; }

      public SecureRelayCommand RemoveSelectedItemsCommand { get; private set; }
      public SecureRelayCommand RemoveDuplicatesCommand { get; private set; }
      public SecureRelayCommand RemoveFromAllCommand { get; private set; }

      public SecureRelayCommand ReverseCommand { get; private set; }
      public SecureRelayCommand ShuffleCommand { get; private set; }
      public SecureRelayCommand<SortField> SortByCommand { get; private set; }
      public SecureRelayCommand UpdateStatusCommand { get; private set; }

      public SecureRelayCommand<PlaylistCategoryItemViewModel> EditSingleItemCommand { get; private set; }
      public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

      public SecureRelayCommand MoveToTopCommand { get; private set; }
      public SecureRelayCommand MoveToBottomCommand { get; private set; }
      public SecureRelayCommand MoveUpCommand { get; private set; }
      public SecureRelayCommand MoveDownCommand { get; private set; }

      public SecureRelayCommand CreateNewPlaylistCommand { get; private set; }

      public SecureRelayCommand DeleteCommand { get; private set; }
      public SecureRelayCommand InitializeRenameCommand { get; private set; }
      public SecureRelayCommand RenameCommand { get; private set; }
      public SecureRelayCommand<KeyEventArgs> RenameWithArgsCommand { get; private set; }

      #endregion

      #region Constructor

      /// <summary>
      /// Resolves services, fails fast on a missing one, copies name and progress state from the
      /// category, creates the extractor and selection manager, subscribes to category property
      /// changes and builds every command.
      /// </summary>
      public PlaylistCategoryViewModel(
         ICategoryTreeNodeModifiable playlistCategoryNode,
         CategoryTreeNodeViewModel parent)
         :base(playlistCategoryNode, parent)
      {
         this.library = ViewModelContainer.Resolve<IMediaItemLibrary>();
         this.tagReader = ViewModelContainer.Resolve<ITagReader>();
         this.playlistReader = ViewModelContainer.Resolve<IPlaylistReader>();
         this.playlistWriter = ViewModelContainer.Resolve<IPlaylistWriter>();
         this.mainUIDispatcher = ViewModelContainer.Resolve<Dispatcher>();
         this.queue = ViewModelContainer.Resolve<IQueuePlaylist>();
         this.queueSelectionManager = ViewModelContainer.Resolve<QueueSelectionManager>();
         // The ?? chain keeps the first non-null result, so only the first missing service in this
         // order is reported.
         var exception = ErrorGenerator.NullException(this.library, "library") ??
                         ErrorGenerator.NullException(this.tagReader, "tagReader") ??
                         ErrorGenerator.NullException(this.playlistReader, "playlistReader") ??
                         ErrorGenerator.NullException(this.playlistWriter, "playlistWriter") ??
                         ErrorGenerator.NullException(this.mainUIDispatcher, "mainUIDispatcher") ??
                         ErrorGenerator.NullException(this.queue, "queue") ??
                         ErrorGenerator.NullException(this.queueSelectionManager, "queueSelectionManager");

         if (exception != null)
         {
            throw exception;
         }

         playlistCategory = playlistCategoryNode.Category as IPlaylistCategory;
         PlaylistCategoryNode = playlistCategoryNode;
         _nameDragSource = new PlaylistCategoryNameDragSource(this.playlistCategory);

         this.Name = base.Name;
         // A delegate over this instance, not a captured string, so later SearchTerm changes are
         // seen.
         this.searchTermFunction = () => this.SearchTerm;
         this.ProgressIndicator = this.playlistCategory.Progress;
         this.AbortHandle = this.playlistCategory.Abortable;

         var factory = new MediaItemExtractorFactory(this.library);
         mediaItemExtractor = factory.CreateExtractor();
         // None of the lazy properties that use selectionManager are read before this point in the
         // constructor.
         selectionManager = new PlaylistCategorySelectionManager();

         // Only categories that implement INotifyPropertyChanged keep Name in step with renames
         // made elsewhere.
         var propertyNotificationPlaylist = playlistCategoryNode.Category as INotifyPropertyChanged;
         if (propertyNotificationPlaylist != null)
         {
            propertyNotificationPlaylist.PropertyChanged += PlaylistCategoryViewModel_PropertyChanged;
         }

         // Plain RelayCommand with no predicate or permission; the view uses it to hand over its
         // selected-items list.
         AttachSelectedItemsListCommand = new RelayCommand<IList>(AttachSelectedItemsListOperation);

         AddFilesCommand = new SecureRelayCommand(AddFilesOperation, null, ResourcePermissions.CanAdd);
         AddDirectoryCommand = new SecureRelayCommand(AddDirectoryOperation, null, ResourcePermissions.CanAdd);
         AddPlaylistCommand = new SecureRelayCommand(AddPlaylistOperation, null, ResourcePermissions.CanAdd);

         AddToMediaTypeCommand = new SecureRelayCommand(AddToMediaTypeOperation, ContainsSelectedItems);
         AddToPlaylistCommand = new SecureRelayCommand(AddToPlaylistOperation, ContainsSelectedItems, ResourcePermissions.CanViewCategory);
         AddCategoryToPlaylistCommand = new SecureRelayCommand(AddCategoryToPlaylistOperation, ContainsItems, ResourcePermissions.CanViewCategory);

         ClearCommand = new SecureRelayCommand(ClearOperation, ContainsItems, ResourcePermissions.CanViewCategory);
         CropCommand = new SecureRelayCommand(CropOperation, CanCrop, ResourcePermissions.CanViewCategory);

         ExportPlaylistCommand = new SecureRelayCommand(ExportPlaylistOperation, ContainsItems);

         QueueBottomCommand = new SecureRelayCommand(QueueBottomOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);
         QueueTopCommand = new SecureRelayCommand(QueueTopOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);

         QueueCategoryBottomCommand = new SecureRelayCommand(QueueCategoryBottomOperation, ContainsItems, ResourcePermissions.CanMarshall);
         QueueCategoryTopCommand = new SecureRelayCommand(QueueCategoryTopOperation, ContainsItems, ResourcePermissions.CanMarshall);

         RemoveSelectedItemsCommand = new SecureRelayCommand(RemoveSelectedItemsOperation, ContainsSelectedItems, ResourcePermissions.CanViewCategory);
         RemoveDuplicatesCommand = new SecureRelayCommand(RemoveDuplicatesOperation, ContainsItems, ResourcePermissions.CanViewCategory);
         RemoveFromAllCommand = new SecureRelayCommand(RemoveFromAllOperation, ContainsSelectedItems, ResourcePermissions.CanUpdate);

         ReverseCommand = new SecureRelayCommand(ReverseOperation, ContainsItems, ResourcePermissions.CanViewCategory);
         ShuffleCommand = new SecureRelayCommand(ShuffleOperation, ContainsItems, ResourcePermissions.CanViewCategory);
         

         // Uses the ContainsItems(SortField) overload so the predicate matches the command's
         // parameter type.
         SortByCommand = new SecureRelayCommand<SortField>(SortByOperation, ContainsItems);

         CreateNewPlaylistCommand = new SecureRelayCommand(CreateNewPlaylistOperation, null, ResourcePermissions.CanLoadMedia);

         DeleteCommand = new SecureRelayCommand(DeleteOperation, IsNotReadOnly, ResourcePermissions.CanLoadMedia);
         InitializeRenameCommand = new SecureRelayCommand(InitializeRenameOperation, IsNotReadOnly);
         RenameCommand = new SecureRelayCommand(RenameOperation, IsNotReadOnly, ResourcePermissions.CanLoadMedia);
         RenameWithArgsCommand = new SecureRelayCommand<KeyEventArgs>(RenameOperation, IsNotReadOnly, ResourcePermissions.CanLoadMedia);

         EditSingleItemCommand = new SecureRelayCommand<PlaylistCategoryItemViewModel>(EditSingleItemOperation, null, ResourcePermissions.CanLoadMedia);
         EditSelectedItemsCommand = new SecureRelayCommand(EditSelectedItemsOperation, ContainsSelectedItems, ResourcePermissions.CanLoadMedia);

         MoveToTopCommand = new SecureRelayCommand(MoveItemsToTopOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);
         MoveToBottomCommand = new SecureRelayCommand(MoveItemsToBottomOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);
         MoveUpCommand = new SecureRelayCommand(MoveItemsUpOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);
         MoveDownCommand = new SecureRelayCommand(MoveItemsDownOperation, ContainsSelectedItems, ResourcePermissions.CanMarshall);
      } 

      private void PlaylistCategoryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Compares the property name case-insensitively by upper-casing it, then copies the name
         // from the base view model.
         if (e.PropertyName.ToUpperInvariant().Equals("NAME"))
         {
            this.Name = base.Name;
         }
      }

      /// <summary>
      /// Always empty; validation is reported only per property through the indexer.
      /// </summary>
      public string Error
      {
         get { return String.Empty; }
      }

      public string this[String columnName]
      {
         get
         {
            // Null means valid; only "Name" is checked, and only on a modifiable node whose
            // proposed name CanRename rejects.
            String result = null;

            if (columnName == "Name" && !this.CanRename(this.name) && this.IsModifiable)
            {
               result = "Name already in use";
            }

            return result;
         }
      }

      #endregion

      #region Public Methods

      public void StopUserInsertAction()
      {
         this.selectionManager.StopUserInsertAction();
      }

      public bool CanExtractItems(IDataObject dataObject)
      {
         return this.mediaItemExtractor.CanExtractItems(dataObject);
      }

      #endregion

      #region Operations

      /// <summary>
      /// Replaces the default selection list with the view's own list, which also reconfigures the
      /// selection manager.
      /// </summary>
      private void AttachSelectedItemsListOperation(IList selectedItems)
      {
         this.SelectedItems = selectedItems;
      }

      /// <summary>
      /// Lets the user pick several audio files, filtered by what the tag reader supports, and
      /// inserts them after the current bottom item.
      /// </summary>
      private void AddFilesOperation()
      {
         var dialog = new Microsoft.Win32.OpenFileDialog
                         {
                            Filter = FileFilter.BuildAudioFileFilter(this.tagReader),
                            FilterIndex = 0,
                            Multiselect = true
                         };

         if(dialog.ShowDialog().GetValueOrDefault())
         {
            var fileMediaLocationInfos = dialog.FileNames.Select(x => new MediaLocationInfo(x)).ToList();
            var firstFileName = fileMediaLocationInfos.Select(x => x.RawMediaLocation).FirstOrDefault();
            // The first chosen path is given to the selection manager before the asynchronous
            // insert starts, so it knows which inserted items belong to this user action.
            selectionManager.StartUserInsertAction(firstFileName);
            this.playlistCategory.AsyncInsert(
               fileMediaLocationInfos, 
               this.playlistCategory.BottomItem);
         }
      }

      /// <summary>
      /// Inserts a chosen folder after the bottom item; here the selection manager is given the
      /// bottom item as its anchor instead of a file name.
      /// </summary>
      private void AddDirectoryOperation()
      {
         var dialog = new System.Windows.Forms.FolderBrowserDialog();

         if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            var directory = new DirectoryInfo(dialog.SelectedPath);

            var bottomItem = this.playlistCategory.BottomItem;
            selectionManager.StartUserInsertAction(bottomItem);
            this.playlistCategory.AsyncInsert(new List<DirectoryInfo> { directory }, true, bottomItem);
         }
      }

      /// <summary>
      /// Inserts a single chosen playlist file after the current bottom item.
      /// </summary>
      private void AddPlaylistOperation()
      {
         var dialog = new Microsoft.Win32.OpenFileDialog
                         {
                            Filter = FileFilter.BuildPlaylistFileFilter(this.playlistReader),
                            FilterIndex = 0
                         };

         if (dialog.ShowDialog().GetValueOrDefault())
         {
            var bottomItem = this.playlistCategory.BottomItem;
            selectionManager.StartUserInsertAction(bottomItem);
            var mediaLocationInfo = new MediaLocationInfo(dialog.FileName);
            this.playlistCategory.AsyncInsertPlaylists(new List<MediaLocationInfo> { mediaLocationInfo },
                                                       bottomItem);
         }
      }

      /// <summary>
      /// Insert tracking is stopped, the local collection is emptied at once under the lock so the
      /// view clears immediately, and the category then clears asynchronously.
      /// </summary>
      private void ClearOperation()
      {
         this.selectionManager.StopUserInsertAction();
         lock(this.observableItemsLocker)
         {
            this.observableItems.Clear();
         }
         this.playlistCategory.AsyncClear();
      }

      private void CropOperation()
      {
         // Every item in the view that is not selected is removed; with 10 items and 3 selected, 7
         // are removed. CanCrop keeps this from running with no selection or a full selection.
         var itemsToRemove = CollectionView.Cast<PlaylistCategoryItemViewModel>().Where(item => !SelectedItems.Contains(item)).ToList();

         RemoveItemsOperation(itemsToRemove);
      }

      /// <summary>
      /// Writes the items returned by the category's RetrieveItems, not the view model list, to the
      /// chosen file asynchronously.
      /// </summary>
      private void ExportPlaylistOperation()
      {
         var dialog = new Microsoft.Win32.SaveFileDialog
                         {
                            OverwritePrompt = true,
                            CheckPathExists = true,
                            CheckFileExists = false,
                            DefaultExt = ".mil",
                            Filter = FileFilter.BuildPlaylistFileFilter(this.playlistWriter),
                            FilterIndex = 0
                         };

         if (dialog.ShowDialog().GetValueOrDefault())
         {
            this.playlistWriter.AsyncWritePlaylist(
               new FileInfo(dialog.FileName),
               this.playlistCategory.RetrieveItems().Select(i => i.Item));
         }
      }

      private void QueueBottomOperation()
      {
         // The queue selection manager gets the queue's current bottom item as anchor before the
         // asynchronous append.
         this.queueSelectionManager.StartUserInsertAction(this.queue.BottomItem);
         this.queue.AsyncAddToBottom(this.SelectedMediaItems);
      }

      private void QueueTopOperation()
      {
         // Top inserts start the queue selection without an anchor item.
         this.queueSelectionManager.StartUserInsertAction();
         this.queue.AsyncAddToTop(this.SelectedMediaItems);
      }

      private void QueueCategoryBottomOperation()
      {
         this.queueSelectionManager.StartUserInsertAction(this.queue.BottomItem);
         // ToList takes a snapshot of the whole category in collection order before the
         // asynchronous queue call.
         var mediaItemReadOnlys = this.observableItems.Select(x => x.WrappedItem.Item).ToList();
         this.queue.AsyncAddToBottom(mediaItemReadOnlys);
      }

      private void QueueCategoryTopOperation()
      {
         this.queueSelectionManager.StartUserInsertAction();
         var mediaItemReadOnlys = this.observableItems.Select(x => x.WrappedItem.Item).ToList();
         this.queue.AsyncAddToTop(mediaItemReadOnlys);
      }

      private void RemoveSelectedItemsOperation()
      {
         // Insert tracking stops before removal so removed items are not treated as part of a
         // pending insert.
         this.selectionManager.StopUserInsertAction();

         if (this.SelectedItems.Count > 0)
         {
            // The selection is copied to a new list because removing items can change the attached
            // selection list while it is read.
            this.RemoveItemsOperation(this.SelectedItems.Cast<PlaylistCategoryItemViewModel>().ToList());
         }
      }

      private void RemoveItemsOperation(IEnumerable<PlaylistCategoryItemViewModel> itemsToRemove)
      {
         // Materialized once so the count and the removal use the same items; an empty request
         // returns without touching the lock or the category.
         var items = itemsToRemove.ToList();
         int itemsToRemoveCount = items.Count;
         if (itemsToRemoveCount == 0)
         {
            return;
         }

         int observableItemCount = 0;
         lock(this.observableItemsLocker)
         {
            observableItemCount = this.observableItems.Count;
         }

         // Compares counts only: removing 5 items from a 5-item list goes through ClearOperation,
         // a single clear, instead of removing item by item.
         if (itemsToRemoveCount == observableItemCount)
         {
            this.ClearOperation();
            return;
         }

         // Local removal happens first so the view updates at once; the category then removes the
         // wrapped items asynchronously.
         lock(this.observableItemsLocker)
         {
            this.observableItems.RemoveRange(items);
         }
         this.playlistCategory.AsyncRemove(items.Select(x => x.WrappedItem));
      }

      private void RemoveDuplicatesOperation()
      {
         this.selectionManager.StopUserInsertAction();

         // Passes the sorted selection to the category's asynchronous duplicate removal.
         this.playlistCategory.AsyncRemoveDuplicates(this.SortedSelectedItems.Select(x => x.WrappedItem));
      }

      private void RemoveFromAllOperation()
      {
         this.selectionManager.StopUserInsertAction();

         // The library deletion affects every playlist, so the user must confirm; anything but Yes
         // does nothing.
         var response = MessageBox.Show("Are you sure you wish to permanently remove these items from the Library and remove it from all other playlists?",
                                        "Permanently Remove Items",
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Exclamation);
         if (response == MessageBoxResult.Yes)
         {
            // Items are deleted from the library by MediaItemId; the call is skipped when nothing
            // is selected.
            var selectedMediaItemIds = this.SelectedMediaItems.Select(x => x.MediaItemId).ToList();
            if (selectedMediaItemIds.Count > 0)
            {
               this.library.Delete(selectedMediaItemIds);
            }
         }
      }

      private void ReverseOperation()
      {
         // Reverse, shuffle and sort stop insert tracking and leave the reordering to the
         // category's asynchronous methods.
         this.selectionManager.StopUserInsertAction();

         this.playlistCategory.AsyncReverse();
      }

      private void ShuffleOperation()
      {
         this.selectionManager.StopUserInsertAction();

         this.playlistCategory.AsyncShuffle();
      }

      private void SortByOperation(SortField sortField)
      {
         this.selectionManager.StopUserInsertAction();

         this.playlistCategory.AsyncSortBy(sortField);
      }

      private void EditSingleItemOperation(PlaylistCategoryItemViewModel item)
      {
         // The messenger is resolved on every call; listeners of ItemInfoEditMessage open the
         // editor for the one clicked item.
         var messenger = ViewModelContainer.Resolve<Messenger>();

         messenger.Send(new ItemInfoEditMessage(item.WrappedItem.Item));
      }

      private void EditSelectedItemsOperation()
      {
         var messenger = ViewModelContainer.Resolve<Messenger>();

         messenger.Send(new ItemInfoEditMessage(this.SelectedMediaItems));
      }

      private void AddToMediaTypeOperation()
      {
         MessageBox.Show("Here Be Dragons!");
      }

      private void AddToPlaylistOperation()
      {
         var messenger = ViewModelContainer.Resolve<Messenger>();

         // Listeners of AddToPlaylistMessage receive the selected media items in Order sequence.
         messenger.Send(new AddToPlaylistMessage(this.SelectedMediaItems));
      }

      private void AddCategoryToPlaylistOperation()
      {
         var messenger = ViewModelContainer.Resolve<Messenger>();
         // Sends every item of this category, snapshot in collection order.
         var mediaItemReadOnlys = this.observableItems.Select(x => x.WrappedItem.Item).ToList();
         messenger.Send(new AddToPlaylistMessage(mediaItemReadOnlys));
      }

      private void MoveItemsToTopOperation()
      {
         // Uses the sorted selection so the moved items keep their relative order at the top or
         // bottom.
         this.playlistCategory.MoveToTop(this.SortedSelectedItems.Select(x => x.WrappedItem));
      }

      private void MoveItemsToBottomOperation()
      {
         this.playlistCategory.MoveToBottom(this.SortedSelectedItems.Select(x => x.WrappedItem));
      }

      /// <summary>
      /// Moves the selection one step by finding the unselected item it should follow. With
      /// A,B,C,D,E and C,D selected, moving up gives index 1, the first unselected item (A) becomes
      /// the anchor, and the result is A,C,D,B,E. With B selected, moving down gives index 2,
      /// anchor C among A,C,D,E, result A,C,B,D,E.
      /// </summary>
      private void MoveItems(bool downDirection)
      {
         var sortedSelection = this.SortedSelectedItems.ToList();
         List<PlaylistCategoryItemViewModel> allItems = this.observableItems.OrderBy(x => x.WrappedItem.Order).ToList();
         PlaylistCategoryItemViewModel topSelectionItem = sortedSelection.FirstOrDefault();

         IOrderedMediaItem previousMediaItem = null;

         int indexChange = downDirection ? 1 : -1;
         int moveToIndex = allItems.IndexOf(topSelectionItem);
         moveToIndex += indexChange;
         // Clamped at 0, so moving up from the first two positions leaves previousMediaItem null.
         moveToIndex = Math.Max(moveToIndex, 0);

         // When the target index reaches the view's count, as when the last item is moved down, no
         // move is requested.
         if (moveToIndex < this.CollectionView.Count)
         {
            if (moveToIndex > 0)
            {
               // Skips over unselected items only, because the selected block is removed from its
               // old place before it is reinserted.
               previousMediaItem = allItems.Where(x => !sortedSelection.Contains(x)).Skip(moveToIndex - 1)
                                           .Select(x => x.WrappedItem).FirstOrDefault();
            }

            // Moving down with no unselected item at the target position falls back to the last
            // item in Order sequence.
            if (downDirection && previousMediaItem == null)
            {
               previousMediaItem = allItems.Select(x => x.WrappedItem).LastOrDefault();
            }

            this.playlistCategory.Move(sortedSelection.Select(x => x.WrappedItem), previousMediaItem);
         }

         // Called whether or not a move was requested.
         this.CollectionView.CancelEdit();
      }

      private void MoveItemsUpOperation()
      {
         this.MoveItems(false);
      }

      private void MoveItemsDownOperation()
      {
         this.MoveItems(true);
      }

      private void CreateNewPlaylistOperation()
      {
         var messenger = ViewModelContainer.Resolve<Messenger>();

         // Sends this category's id with the "CREATE_NEW_PLAYLIST" token, so only recipients
         // registered for that token receive it.
         messenger.Send(CategoryId, "CREATE_NEW_PLAYLIST");
      }

      private void DeleteOperation()
      {
         // The dialog defaults to No; the node is deleted only on an explicit Yes.
         var response = MessageBox.Show(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Are you sure you want to delete the {0} category?", this.Name),
                                        "Delete Category",
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question,
                                        MessageBoxResult.No);
         if (response == MessageBoxResult.Yes)
         {
            this.PlaylistCategoryNode.Delete();
         }
      }

      private void InitializeRenameOperation()
      {
         this.IsInEditMode = true;
      }

      /// <summary>
      /// The bound Name already holds the typed text; if CanRename accepts it the rename is applied
      /// and edit mode ends, otherwise edit mode stays on and KeepFocus is raised.
      /// </summary>
      private void RenameOperation()
      {
         if (CanRename(Name))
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
         // Only the Return key commits a rename; every other key is ignored here.
         if (e.Key == Key.Return)
         {
            if (CanRename(this.Name))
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

      #endregion

      #region Operation Predicates

      private bool ContainsSelectedItems()
      {
         // Reading SelectedItems creates the default list if the view has not attached one yet.
         return SelectedItems.Count > 0;
      }

      private bool ContainsItems()
      {
         // Reading observableItems here builds the collection and its manager if nothing else has
         // yet.
         return observableItems.Any();
      }

      /// <summary>
      /// The SortField and KeyEventArgs overloads ignore their argument and exist only to fit the
      /// generic commands' predicate signature.
      /// </summary>
      private bool ContainsItems(SortField sortField)
      {
         return ContainsItems();
      }

      private bool IsNotReadOnly()
      {
         return this.IsModifiable;
      }

      private bool IsNotReadOnly(KeyEventArgs e)
      {
         return this.IsModifiable;
      }

      private bool CanCrop()
      {
         // True only for a partial selection: with 4 items, 1 to 3 selected allows a crop, 0 or 4
         // do not.
         return ContainsSelectedItems() && SelectedItems.Count < this.observableItems.Count;
      }

      #endregion

      #region Drag Drop Methods

      private bool CanHandleDrop(IDataObject dragData)
      {
         // Accepts media item lists or file drops; item drags from this class carry a media item
         // list, so reorders within the list pass too.
         bool canHandle = dragData.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>))
                          ||
                          dragData.GetDataPresent(DataFormats.FileDrop);

         // Dropping this category's own name onto its list is refused; names from other categories
         // are accepted.
         if (canHandle && dragData.GetDataPresent(typeof(PlaylistCategoryNameDragSource)))
         {
            var data = dragData.GetData(typeof(PlaylistCategoryNameDragSource));
            canHandle = !ReferenceEquals(data, this._nameDragSource);
         }

         return canHandle;
      }

      /// <summary>
      /// Returns the item after which dropped items go. With no target, the last item is used; on
      /// an item's lower part (DroppedAtBottom) that item is used; otherwise the item before it.
      /// For A,B,C, dropping on the upper part of B gives A and on A gives null.
      /// </summary>
      private IOrderedMediaItem CalculateDropPosition(DropInfo dropInfo)
      {
         IOrderedMediaItem itemBeforeDrop = null;
         if (dropInfo != null && dropInfo.DropTarget != null)
         {
            var draggedOverItem = dropInfo.DropTarget as PlaylistCategoryItemViewModel;
            itemBeforeDrop = draggedOverItem.WrappedItem;
         
            if (!dropInfo.DroppedAtBottom)
            {
               // Positions come from the category's RetrieveItems order, not from the view.
               var QueueItems = this.playlistCategory.RetrieveItems().ToList();

               // An item not found gives index -2, which like the first item falls into the null
               // branch.
               int itemBeforeIndex = QueueItems.IndexOf(itemBeforeDrop)-1;
               if (itemBeforeIndex >= 0 && itemBeforeIndex < QueueItems.Count)
               {
                  itemBeforeDrop = QueueItems[itemBeforeIndex];
               }
               else
               {
                  itemBeforeDrop = null;
               }
            }
         }
         else
         {
            itemBeforeDrop = this.playlistCategory.RetrieveItems().LastOrDefault();
         }

         return itemBeforeDrop;
      }

      /// <summary>
      /// Packs the sorted selection three ways: as view models for a reorder, as media items for
      /// other targets, and with this instance so a drop can tell where it came from.
      /// </summary>
      public IDataObject GenerateDragDataObject()
      {
         var sortedSelection = SortedSelectedItems.ToList();
         var dataObject = new DataObject(typeof(IEnumerable<PlaylistCategoryItemViewModel>), sortedSelection);
         dataObject.SetData(typeof(IEnumerable<IMediaItemReadOnly>),
                            sortedSelection.Select(x => x.WrappedItem.Item));
         dataObject.SetData(typeof(PlaylistCategoryViewModel), this);
         return dataObject;
      }

      /// <summary>
      /// Branch order matters: a drag from this category also carries media items, so the
      /// same-category check must come first or a reorder would insert copies.
      /// </summary>
      void IDropTarget.HandleDrop(DragEventArgs e, DropInfo dropInfo)
      {
         if (this.CanHandleDrop(e.Data))
         {
            bool isFromSameCategory = false;
            if (e.Data.GetDataPresent(typeof (PlaylistCategoryViewModel)) &&
                e.Data.GetDataPresent(typeof (IEnumerable<PlaylistCategoryItemViewModel>)))
            {
               var data = e.Data.GetData(typeof (PlaylistCategoryViewModel));
               isFromSameCategory = ReferenceEquals(this, data);
            }

            if (isFromSameCategory)
            {
               // A reorder moves the existing wrapped items instead of inserting new ones, so it
               // needs no insert tracking.
               var itemBeforeDrop = this.CalculateDropPosition(dropInfo);
               var playlistCategoryItemViewModels = (IEnumerable<PlaylistCategoryItemViewModel>)e.Data.GetData(typeof(IEnumerable<PlaylistCategoryItemViewModel>));
               var mediaItems = playlistCategoryItemViewModels.Select(x => x.WrappedItem).ToList();
               this.playlistCategory.AsyncMove(mediaItems, itemBeforeDrop);
            }
            else if(e.Data.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)))
            {
               var itemBeforeDrop = this.CalculateDropPosition(dropInfo);
               var mediaItems = (IEnumerable<IMediaItemReadOnly>)e.Data.GetData(typeof(IEnumerable<IMediaItemReadOnly>));
               this.selectionManager.StartUserInsertAction(itemBeforeDrop);
               this.playlistCategory.AsyncInsert(mediaItems, itemBeforeDrop);
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
               // File drops need the CanAdd permission; without it the drop is ignored but still
               // marked handled.
               if (HasFileDropRights())
               {
                  var itemBeforeDrop = this.CalculateDropPosition(dropInfo);
                  var data = new FileDropExtractor(this.playlistReader, e.Data);
                  // Playlists, directories and files found in the drop are each inserted at the
                  // same position, and each insert starts its own tracked user action.
                  if (data.Playlists != null)
                  {
                     this.selectionManager.StartUserInsertAction(itemBeforeDrop);
                     this.playlistCategory.AsyncInsertPlaylists(data.Playlists, itemBeforeDrop);
                  }
                  if (data.Directories != null)
                  {
                     this.selectionManager.StartUserInsertAction(itemBeforeDrop);
                     this.playlistCategory.AsyncInsert(data.Directories, true, itemBeforeDrop);
                  }
                  if (data.Files != null)
                  {
                     var mediaLocationInfos = data.Files.ToList();
                     var firstFileName = mediaLocationInfos.Select(x=>x.RawMediaLocation).FirstOrDefault();
                     this.selectionManager.StartUserInsertAction(firstFileName);
                     this.playlistCategory.AsyncInsert(mediaLocationInfos, itemBeforeDrop);
                  }
               }
            }
            else
            {
               throw new InvalidOperationException("Unsupported drag data");
            }

            // Marked handled for every drop that CanHandleDrop accepts, even when nothing was
            // inserted.
            e.Handled = true;
         }
      }

      void IDropTarget.HandleDragEffects(DragEventArgs e)
      {
         // Only Move or None is offered, decided by the same check used when dropping.
         if (CanHandleDrop(e.Data))
         {
            e.Effects = DragDropEffects.Move;
         }
         else
         {
            e.Effects = DragDropEffects.None;
         }

         e.Handled = true;
      }

      #endregion

      #region Drag Drop Permission Methods
      public bool HasFileDropRights()
      {
         // Permissions are read from the station at call time, so a change takes effect on the
         // next drop.
         ResourcePermissions permissions = ViewModelContainer.Resolve<IStation>().Permissions;
         if (permissions.HasFlag(ResourcePermissions.CanAdd))
         {
            return true;
         }
         return false;
      }
      #endregion

      #region Nested Classes

      /// <summary>
      /// Makes a category name draggable; the data carries all of the category's media items, taken
      /// as a list when the drag starts, plus this source so the category can recognise its own
      /// name.
      /// </summary>
      private class PlaylistCategoryNameDragSource : IDragSource
      {
         private readonly IPlaylistCategory _category;

         public PlaylistCategoryNameDragSource(IPlaylistCategory category)
         {
            this._category = category;
         }

         public IDataObject GenerateDragDataObject()
         {
            var mediaItems = this._category.Items.Select(x => x.Item).ToList();
            var dataObject = new DataObject(typeof (IEnumerable<IMediaItemReadOnly>), mediaItems);

            dataObject.SetData(typeof (PlaylistCategoryNameDragSource), this);
            return dataObject;
         }
      }
      #endregion
   }
}
