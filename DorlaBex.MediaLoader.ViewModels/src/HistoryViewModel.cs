/*
 * Shows the play history as a sorted, refreshable list and lets the user act on the current
 * selection: edit info, add to a playlist, queue at top or bottom, or drag. The view hands in its
 * own selected-items list through AttachSelectedItemsListCommand; SelectedMediaItems maps those
 * HistoryItemViewModel entries to library items by PlayedItemId, and the selection commands and
 * the drag source work from that mapped list. History changes rebuild CollectionView on the UI
 * dispatcher. Edit and playlist actions are sent as messenger messages, while queue actions call
 * the queue directly after starting a user insert action on the queue selection manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using Unity;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class HistoryViewModel:ViewModelBase, IDragSource
    {
        #region Fields

        private IHistoryList _historyList;
        private IMediaItemLibrary _library;
        private IQueuePlaylist _queue;
        private Dispatcher _mainUIDispatcher;
        private QueueSelectionManager _queueSelectionManager;

        #endregion

        #region Properties
        private IList _selectedItems;

        /// <summary>
        /// Holds the view's own selection list, not a copy, so its contents change as the user
        /// selects; the setter raises a change only when a different list object is attached.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            private set
            {
                if (object.ReferenceEquals(_selectedItems, value) == false)
                {
                    _selectedItems = value;
                    RaisePropertyChanged("SelectedItems");
                }
            }
        }

        public IEnumerable<IMediaItemReadOnly> SelectedMediaItems
        {
            get
            {
                // Every selected entry must be a HistoryItemViewModel or Cast throws when
                // enumerated. The library is queried afresh on each read.
                var result = _selectedItems == null ? Enumerable.Empty<IMediaItemReadOnly>() : _library.RetrieveItems(_selectedItems.Cast<HistoryItemViewModel>().Select(x => x.PlayedItemId));
                return result;
            }
        }

        private ListCollectionView _CollectionView;
        public ListCollectionView CollectionView
        {
            get
            {
                return _CollectionView;
            }
            private set
            {
                _CollectionView = value;
                RaisePropertyChanged("CollectionView");
            }
        }
        #endregion

        #region Commands

        public SecureRelayCommand EditSelectedItemsCommand { get; private set; }

        public SecureRelayCommand QueueTopCommand { get; private set; }

        public SecureRelayCommand QueueBottomCommand { get; private set; }

        public SecureRelayCommand<HistoryItemViewModel> QueueSingleItemCommand { get; private set; }

        public SecureRelayCommand AddToMediaTypeCommand { get; private set; }

        public SecureRelayCommand AddToPlaylistCommand { get; private set; }

        public RelayCommand<IList> AttachSelectedItemsListCommand { get; set; }
        #endregion

        #region Constructor

        public HistoryViewModel()
        {
            if (IsInDesignMode)
            {
                // The designer gets sample items and no services or commands.
                var designItems =  DesignTimeItemsGenerator.GenerateHistoryItemViewModels().ToList();
                this.CollectionView = new ListCollectionView(designItems);
                return;
            }
            

            _library = DependencyInjectionContainer.GetContainer().Resolve<IMediaItemLibrary>();
            _queue = DependencyInjectionContainer.GetContainer().Resolve<IQueuePlaylist>();
            _historyList = DependencyInjectionContainer.GetContainer().Resolve<IHistoryList>();
            _mainUIDispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
            _queueSelectionManager = DependencyInjectionContainer.GetContainer().Resolve<QueueSelectionManager>();
            _historyList.Changed += HistoryListChangedEventHandler;


            var viewmodelList = _historyList.RetrieveItems().Select(x => new HistoryItemViewModel(x)).ToList();
            this.CollectionView = new ListCollectionView(viewmodelList);
            // Only this initial view is sorted by a SortDescription; views built by Refresh are
            // ordered by LINQ instead.
            this.CollectionView.SortDescriptions.Add(new SortDescription("DatePlayed", ListSortDirection.Descending));
            // Starts with an empty list so ContainsSelectedItems can read Count before the view
            // attaches its own.
            this.SelectedItems = new List<HistoryItemViewModel>();

            this.EditSelectedItemsCommand = new SecureRelayCommand(this.EditSelectedItemsOperation, this.ContainsSelectedItems, ResourcePermissions.Media__Modify_Info);

            this.QueueBottomCommand = new SecureRelayCommand(this.QueueBottomOperation, this.ContainsSelectedItems, ResourcePermissions.Queue__Modify);
            this.QueueTopCommand = new SecureRelayCommand(this.QueueTopOperation, this.ContainsSelectedItems, ResourcePermissions.Queue__Modify);

            this.QueueSingleItemCommand = new SecureRelayCommand<HistoryItemViewModel>(this.QueueSingleItemOperation, CanQueueSingleItem, ResourcePermissions.Queue__Modify);
            // Unlike the other selection commands, this one is created without a permission
            // argument.
            this.AddToMediaTypeCommand = new SecureRelayCommand(this.AddToMediaTypeOperation, this.ContainsSelectedItems);
            this.AddToPlaylistCommand = new SecureRelayCommand(this.AddToPlaylistOperation, this.ContainsSelectedItems, ResourcePermissions.System_Full_Access);

            this.AttachSelectedItemsListCommand = new RelayCommand<IList>(this.AttachSelectedItemsListOperation);
        }

        


        #endregion

        #region Internal Operations

        private void HistoryListChangedEventHandler(object sender, EventArgs e)
        {
            // Refresh is posted to the UI dispatcher so CollectionView is replaced on the UI
            // thread whichever thread raised Changed.
            _mainUIDispatcher.BeginInvoke(new Action(() => this.Refresh()));
        }

        private bool ContainsSelectedItems()
        {
            // Counts selected rows, not how many still resolve in the library;
            // TryReadSelectedMediaItems checks that when a command runs.
            return this.SelectedItems.Count > 0;
        }

        private bool CanQueueSingleItem(HistoryItemViewModel historyItem)
        {
            return historyItem != null;
        }

        private void EditSelectedItemsOperation()
        {
            IList<IMediaItemReadOnly> selectedItems;

            if (TryReadSelectedMediaItems(out selectedItems))
            {
                var messenger = ViewModelContainer.Resolve<Messenger>();

                messenger.Send(new ItemInfoEditMessage(selectedItems));
            }
        }

        private void AddToMediaTypeOperation()
        {
            MessageBox.Show("Here Be Dragons!");
        }

        private void AddToPlaylistOperation()
        {
            
            IList<IMediaItemReadOnly> selectedItems;

            if (TryReadSelectedMediaItems(out selectedItems))
            {
                var messenger = ViewModelContainer.Resolve<Messenger>();

                messenger.Send(new AddToPlaylistMessage(selectedItems));
            }
        }

        private void QueueTopOperation()
        {
            IList<IMediaItemReadOnly> selectedItems;

            if (TryReadSelectedMediaItems(out selectedItems))
            {
                // The selection manager is started before the add; top inserts pass no argument
                // while bottom inserts pass the queue's current bottom item.
                _queueSelectionManager.StartUserInsertAction();
                _queue.AsyncAddToTop(selectedItems);
            }
        }

        private void QueueBottomOperation()
        {
            IList<IMediaItemReadOnly> selectedItems;

            if (TryReadSelectedMediaItems(out selectedItems))
            {
                _queueSelectionManager.StartUserInsertAction(_queue.BottomItem);
                _queue.AsyncAddToBottom(selectedItems.AsEnumerable());
            }
        }

        private void QueueSingleItemOperation(HistoryItemViewModel historyItem)
        {
            // Resolves a single id and adds synchronously, unlike the batched async adds; an item
            // missing from the library is reported instead.
            IMediaItemReadOnly item = _library.RetrieveItem(historyItem.PlayedItemId);
            if (item != null)
            {
                _queueSelectionManager.StartUserInsertAction(_queue.BottomItem);
                _queue.AddToBottom(new IMediaItemReadOnly[] { item });
            }
            else
            {
                MessageBox.Show("Selected Item is not available in the Media Library!", "Invalid Media Item Selection", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void AttachSelectedItemsListOperation(IList selectedItems)
        {
            this.SelectedItems = selectedItems;
        }

        private bool TryReadSelectedMediaItems(out IList<IMediaItemReadOnly> selectedItems)
        {
            // Materialises the mapping once so the count check and the caller see the same items;
            // an empty result shows a message and returns false, so the calling command does
            // nothing.
            selectedItems = this.SelectedMediaItems.ToList();
            if (selectedItems.Count == 0)
            {
                MessageBox.Show("Library no longer contains any of the selected items.", "Tracks no longer available", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            return true;

        }

        private void Refresh()
        {
            _mainUIDispatcher.CheckAccess();

            var viewmodels = _historyList.RetrieveItems().Select(x => new HistoryItemViewModel(x)).OrderByDescending(x => x.DatePlayed).AsEnumerable();
            // Replacing the view object, rather than its contents, raises CollectionView so
            // bindings switch to the new list.
            this.CollectionView = new ListCollectionView(viewmodels.ToList());
        }
        #endregion

        #region IDragSource Implementation

        public System.Windows.IDataObject GenerateDragDataObject()
        {
            // Stays null when nothing selected resolves in the library; otherwise the data is
            // keyed by the IEnumerable<IMediaItemReadOnly> type.
            IDataObject result = null;
            var selectedMediaItems = SelectedMediaItems.ToList();
            if (selectedMediaItems.Count > 0)
            {
                result = new DataObject(typeof(IEnumerable<IMediaItemReadOnly>), selectedMediaItems);
            }
            return result;
        }

        #endregion
    }
}
