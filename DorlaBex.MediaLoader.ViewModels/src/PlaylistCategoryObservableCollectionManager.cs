/*
 * Mirrors an ordered media item list into a buffered observable collection of view models, in one
 * direction only. The constructor subscribes to the list's Changed event and loads a full
 * snapshot. Each later change is moved onto the dispatcher thread and routed by its action to an
 * add, move, remove, clear or reset handler. The add and move handlers assume the collection is
 * ascending by each view model's cached sort value, and use BinarySearch to keep it that way. The
 * handlers then raise SelectionChanged, carrying the change id, and CollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    // This class will manage a BufferedObservableCollection based on a master "ordered media item list".
    // it will keep the two lists in sync (e.g. new or changed items in the master list are reflected in the 
    // observable collection.. but not vice versa).
    internal sealed class PlaylistCategoryObservableCollectionManager
    {
        #region MEMBERS AND EVENTS

        #region Members

        private IOrderedMediaItemList orderedMediaItemList;
        private BufferedObservableCollection<PlaylistCategoryItemViewModel> collection;
        /// <summary>
        /// All reads and writes of the collection happen on this dispatcher's thread; list events
        /// raised on other threads are forwarded to it.
        /// </summary>
        private Dispatcher dispatcher;
        /// <summary>
        /// Handed to every view model created here; this class never calls it.
        /// </summary>
        private Func<string> searchTermFunction;

        #endregion

        #region Events

        /// <summary>
        /// Raised with the change id for add (carrying the new view models) and for remove, clear
        /// and reset (carrying null items); moves do not raise it.
        /// </summary>
        internal event EventHandler<BufferedObservableCollectionSelectionChangedEventArgs<PlaylistCategoryItemViewModel>> SelectionChanged;

        internal event EventHandler CollectionChanged;

        #endregion

        #endregion

        #region CTOR

        internal PlaylistCategoryObservableCollectionManager(
            IOrderedMediaItemList orderedMediaItemList,
            BufferedObservableCollection<PlaylistCategoryItemViewModel> collection,
            Dispatcher dispatcher,
            Func<string> searchTermFunction)
        {
            this.searchTermFunction = searchTermFunction;
            this.orderedMediaItemList = orderedMediaItemList;
            this.collection = collection;
            this.dispatcher = dispatcher;

            this.orderedMediaItemList.Changed += OrderedListChangedEventHandler;

            // Initial load; no handler can be attached yet, so the events it raises reach no one.
            Refresh();
        }

        #endregion

        #region EVENT HANDLERS

        private void OrderedListChangedEventHandler(object sender, OrderedListChangedEventArgs e)
        {
            // Invoke is synchronous, so the thread that raised the change waits until the
            // collection reflects it.
            if (this.dispatcher.CheckAccess())
                HandleOrderedListChangedEvent(e);
            else
                this.dispatcher.Invoke(new Action<OrderedListChangedEventArgs>(HandleOrderedListChangedEvent), e);
        }

        private void HandleOrderedListChangedEvent(OrderedListChangedEventArgs e)
        {
            // Any other action value is ignored, with no collection change and no events.
            switch (e.Action)
            {
                case OrderedListChangedAction.Add:
                    HandleAdd(e.ChangeId, e.ChangedItems);
                    break;

                case OrderedListChangedAction.Move:
                    HandleMove(e.ChangedItems);
                    break;

                case OrderedListChangedAction.Remove:
                    HandleRemove(e.ChangeId, e.ChangedItems);
                    break;

                case OrderedListChangedAction.Clear:
                    HandleClear(e.ChangeId);
                    break;

                case OrderedListChangedAction.Reset:
                    HandleReset(e.ChangeId);
                    break;
            }
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// MUST BE CALLED FROM THE DISPATCHER THREAD!
        /// </summary>
        private void DispatchedRefresh()
        {
            // The snapshot keeps the list's own enumeration order; later binary searches treat
            // that order as ascending by sort value.
            List<IOrderedMediaItem> orderedItems = orderedMediaItemList.RetrieveItems().ToList();

            var listToAdd = GetObservableCopy(orderedItems);
            if (listToAdd.Count > 0)
            {
                this.collection.SetRange(listToAdd);
            }
            else
            {
                this.collection.Clear();
            }

            OnCollectionChanged();
        }

        private void HandleAdd(Guid changeID, IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                IList<PlaylistCategoryItemViewModel> addList = null;

				List<IOrderedMediaItem> changedItemsList = changedItems.ToList();
				// Sorting by Order lets the whole batch go in as one contiguous block at the
				// position of its smallest value. For cached values [1, 2, 5] and added orders 4
				// and 3, the batch becomes [3, 4], BinarySearch for 3 returns 2, and the result is
				// [1, 2, 3, 4, 5].
				changedItemsList.Sort(new OrderedListItemComparer());

				int insertIndex = 0;

				// An empty batch keeps index 0 and inserts nothing, but both events are still
				// raised.
				if (changedItemsList.Count > 0)
				{
					insertIndex = BinarySearch(collection, changedItemsList[0].Order);
				}

                addList = changedItemsList.Select(x => new PlaylistCategoryItemViewModel(x, this.searchTermFunction)).ToList();
				
				this.collection.InsertRange(insertIndex, addList);

                OnSelectionChanged(changeID, OrderedListSelectionAction.Add, addList);

                OnCollectionChanged();
            }
        }

        /// <summary>
        /// It is assumed that the order within the change record (changedItems) has 
        /// been in the order of the selection when the items were cut. That is, items are
        /// to be moved in the same, relative order as the order passed in changedItems.
        /// </summary>
        private void HandleMove(IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                // Make a list of all items in the buffered collection that need to be moved.
                // The logic must take into account that a list change could have changed the cached sort 
                // values in the PlaylistCategoryItemViewModel objects.
                //
                var itemsToMove = changedItems.Join(this.collection,
                                                    moveItem => moveItem.OrderedItemId,
                                                    obsItem => obsItem.WrappedItem.OrderedItemId,
                                                    (moveItem, obsItem) => obsItem).ToList();

                // Moves are worked out on a copy and applied with one SetRange at the end.
                var bufferList = this.collection.ToList();

                int previousInsertIndex = -1;
                int insertIndex = 0;

                foreach(var item in itemsToMove)
                {
                    int removeIndex = bufferList.IndexOf(item);
					var currentItemSortValue = item.WrappedItem.Order;

					// Fast path: if the new value lies just after the previously moved item and
					// before its neighbour, the item goes right behind it, which keeps a moved
					// block together without a search.
					if (previousInsertIndex >= 0 && currentItemSortValue > bufferList[previousInsertIndex].CachedSortValue)
					{
						if ((previousInsertIndex + 1) >= bufferList.Count || currentItemSortValue < bufferList[previousInsertIndex + 1].CachedSortValue)
						{
							insertIndex = previousInsertIndex + 1;
						}
						else 
						{
							insertIndex = BinarySearch(bufferList, currentItemSortValue);	
						}
					}
					else 
					{
						// BinarySearch reads the cached values in bufferList, which for items not
						// yet moved still hold the values cached earlier.
						insertIndex = BinarySearch(bufferList, currentItemSortValue);	
					}

					// It's the remove operation that throws the insert off, 
					// so we have to adjust for it.
					if (removeIndex < insertIndex)
					{
						// Example: with [A(1), B(2), C(3)] and A moved to 2.5, the search returns
						// 2. A sits at index 0, so after it is removed the target is 1, giving [B,
						// A, C].
						insertIndex--;
					}

                    // Refreshing now lets later moved items compare against this item's new value.
                    item.RefreshCachedSortValue();
                    bufferList.RemoveAt(removeIndex);
                    bufferList.Insert(insertIndex, item);

                    previousInsertIndex = insertIndex;
                }

                this.collection.SetRange(bufferList);
            }

            // Raised even when changedItems is null.
            OnCollectionChanged();
        }

        private void HandleRemove(Guid changeID, IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                // Collects the collection entries whose id appears in the change; a duplicated id
                // in the change yields that entry twice.
                var itemsToRemove = this.collection.Join(changedItems,
                                                         item => item.WrappedItem.OrderedItemId,
                                                         changeItem => changeItem.OrderedItemId,
														 (item, changeItem) => item).ToList();
                this.collection.RemoveRange(itemsToRemove);

                OnSelectionChanged(changeID, OrderedListSelectionAction.Remove, null);
                OnCollectionChanged();
            }
        }

        private void HandleClear(Guid changeID)
        {
            this.collection.Clear();

            OnSelectionChanged(changeID, OrderedListSelectionAction.Clear, null);
            OnCollectionChanged();
        }

        private void HandleReset(Guid changeID)
        {
            Refresh();

            // Refresh has already raised CollectionChanged, so a reset raises it twice, with
            // SelectionChanged in between.
            OnSelectionChanged(changeID, OrderedListSelectionAction.Clear, null);
            OnCollectionChanged();
        }

        private void Refresh()
        {
            if (this.dispatcher.CheckAccess())
                DispatchedRefresh();
            else
                this.dispatcher.Invoke(new Action(DispatchedRefresh));
        }

        private List<PlaylistCategoryItemViewModel> GetObservableCopy(IEnumerable<IOrderedMediaItem> observableCopy)
        {
            var viewModelCopy = observableCopy.Select(x => (new PlaylistCategoryItemViewModel(x, this.searchTermFunction)));

            return viewModelCopy.ToList();
        }

        private void OnSelectionChanged(Guid changeId, OrderedListSelectionAction action, IEnumerable<PlaylistCategoryItemViewModel> items)
        {
            var theEvent = this.SelectionChanged;
            if (theEvent != null)
                theEvent(this, new BufferedObservableCollectionSelectionChangedEventArgs<PlaylistCategoryItemViewModel>(changeId, action, items));
        }

        private void OnCollectionChanged()
        {
            var theEvent = this.CollectionChanged;
            if (theEvent != null)
                theEvent(this, new EventArgs());
        }
        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Find the index to use to add the "searchValue" item while preserving the 
        /// sort ordering of the list.
        /// </summary>
        static private int BinarySearch(IList<PlaylistCategoryItemViewModel> searchList, double searchValue)
        {
            // Returns the index that keeps searchList ascending by CachedSortValue. That is 0 for
            // an empty list or for a value below the first, Count for a value above the last, and
            // the matching element's index for an equal value, so the new item goes before it. For
            // [1, 3, 5, 7] and 6: at mid 1, 6 > 3 but not <= 5, so low becomes 2; at mid 2, 6 > 5
            // and <= 7, so it returns 3.
            int low = 0;
            int high = searchList.Count - 1;
			int lastHighIndex = high;

			if (high < 0)
			{
				return 0;
			}

			while (low <= high) 
			{
				int mid = (low + high) / 2;

				// These edge checks run before any read of mid - 1 or mid + 1, so those neighbour
				// reads stay inside the list.
				if (mid == 0 && searchValue < searchList[0].CachedSortValue)
				{
					return 0;
				}
				else if (mid == lastHighIndex && searchValue > searchList[lastHighIndex].CachedSortValue) 
				{
					return lastHighIndex + 1;
				}
				else if (searchValue > searchList[mid].CachedSortValue)
				{
					if (searchValue <= searchList[mid + 1].CachedSortValue)
					{
						return mid + 1;
					}
					else 
					{
						low = mid + 1;
					}
				}
				else if (searchValue < searchList[mid].CachedSortValue)
				{
					if (searchValue >= searchList[mid - 1].CachedSortValue)
					{
						return mid;
					}
					else 
					{
						high = mid - 1;
					}
				}
				else
				{
					return mid;
				}
			}

			return -1;
        }
        

        /// <summary>
        /// List.Sort is not stable, so items with equal Order may come out in either order.
        /// </summary>
        private class OrderedListItemComparer : IComparer<IOrderedMediaItem>
        {
            public int Compare(IOrderedMediaItem x, IOrderedMediaItem y)
            {
                return x.Order.CompareTo(y.Order);
            }
        }

        #endregion
	}
}
