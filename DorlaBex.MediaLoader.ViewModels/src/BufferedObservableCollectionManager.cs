using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Keeps the queue collection in step with the ordered media list; every change to the
    /// collection runs on the dispatcher's thread, and collection items stay sorted by their cached
    /// sort value.
    /// </summary>
    internal sealed class BufferedObservableCollectionManager
    {
        internal event EventHandler<BufferedObservableCollectionSelectionChangedEventArgs<QueueItemViewModel>> SelectionChanged;
        internal event EventHandler CollectionChanged;

        private IOrderedMediaItemList orderedMediaItemList;
        private BufferedObservableCollection<QueueItemViewModel> collection;
        private Dispatcher dispatcher;
        private Func<String> searchTermFunction;
        internal BufferedObservableCollectionManager(IOrderedMediaItemList orderedMediaItemList,
                BufferedObservableCollection<QueueItemViewModel> collection, Dispatcher dispatcher, Func<String> searchTermFunction)
        {
            this.searchTermFunction = searchTermFunction;
            this.orderedMediaItemList = orderedMediaItemList;
            this.collection = collection;
            this.dispatcher = dispatcher;

            // setup events
            this.orderedMediaItemList.Changed += OrderedListChangedEventHandler;

            // refresh collection
            Refresh();



        }

        /// <summary>
        /// List changes may arrive on any thread; Invoke is synchronous, so the sender waits until
        /// the collection is updated.
        /// </summary>
        private void OrderedListChangedEventHandler(object sender, OrderedListChangedEventArgs e)
        {
            // we need to execute on the observablecollections UI thread
            if (this.dispatcher.CheckAccess())
                this.DispatchedOrderedListChangedEventHandler(e);
            else
                this.dispatcher.Invoke(new Action<OrderedListChangedEventArgs>(this.DispatchedOrderedListChangedEventHandler), e);

        }

        private void DispatchedOrderedListChangedEventHandler(OrderedListChangedEventArgs e)
        {
            switch (e.Action)
            {
                case OrderedListChangedAction.Add:
                    this.HandleAdd(e.ChangeId, e.ChangedItems);
                    break;
                case OrderedListChangedAction.Move:
                    this.HandleMove(e.ChangedItems);
                    break;
                case OrderedListChangedAction.Remove:
                    this.HandleRemove(e.ChangeId, e.ChangedItems);
                    break;
                case OrderedListChangedAction.Clear:
                    this.HandleClear(e.ChangeId);
                    break;
                case OrderedListChangedAction.Reset:
                    this.HandleReset(e.ChangeId);
                    break;

            }

        }

        // we must only call this from the UI thread.
        private void DispatchedRefresh()
        {
            var queueCopy = this.orderedMediaItemList.RetrieveItems().ToList();

            // observablize
            var observableCopy = this.GetObservableCopy(queueCopy);

            // post
            if (observableCopy.Count > 0)
                this.collection.SetRange(observableCopy);
            else
                this.collection.Clear();

            // fire the CollectionChanged event
            this.OnCollectionChanged();
        }
        /// <summary>
        /// A single insertion index is found from the lowest Order, and all added items are
        /// inserted there as one contiguous block, so they are assumed to belong together in the
        /// ordering.
        /// </summary>
        private void HandleAdd(Guid changeID, IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                //create a new sorted list of items from the input enumerable
                List<IOrderedMediaItem> sortedChangedItems = changedItems.ToList();
                // Sorting by Order lets the first item decide the insertion spot and keeps the
                // inserted block in order.
                sortedChangedItems.Sort(new OrderedListItemComparer());

                // find the insertion spot for the first changed item
                int insertionIndex = 0;
                if (sortedChangedItems.Count > 0)
                    insertionIndex = BinarySearch(this.collection, sortedChangedItems[0].Order);

                // convert to a list of view models
                var itemsToAdd = sortedChangedItems.Select(x => new QueueItemViewModel(x, searchTermFunction)).ToList();

                // insert the items
                this.collection.InsertRange(insertionIndex, itemsToAdd);

                // fire selection changed event
                this.OnSelectionChanged(changeID, OrderedListSelectionAction.Add, itemsToAdd);

                // fire the CollectionChanged event
                this.OnCollectionChanged();

            }
        }
        /// <summary>
        /// Unlike the other handlers, CollectionChanged fires here even when changedItems is null.
        /// </summary>
        private void HandleMove(IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                // first, get the queue items synced up
                List<QueueItemViewModel> itemsToMove = (from moveItem in changedItems
                                                        join obsItem in this.collection
                                                            on moveItem.OrderedItemId equals obsItem.WrappedItem.OrderedItemId
                                                        select obsItem).ToList();

                // now we do a full sort
                var newOrdering = this.collection.ToList();

                // -1 means no item has been placed yet, so the first moved item always goes
                // through BinarySearch.
                int currentInsertionIndex = -1;
                int changedItemInsertionIndex = 0;

                // Avoiding the bounds check by iterating foreach instead of for i
                foreach (var changedItem in itemsToMove)
                {
                    int currentIndex = newOrdering.IndexOf(changedItem);
                    double changedItemSortValue = changedItem.WrappedItem.Order;

                    //if not the first item, We HAVE an index to work with vs does this item fit here before hitting binary search
                    //check is it larger than the last (FasterChangedSpotSearch), and less than the next (FasterChangedSpotSearch)
                    if (currentInsertionIndex >= 0 && changedItemSortValue > newOrdering[currentInsertionIndex].CachedSortValue &&
                        (currentInsertionIndex + 1 >= newOrdering.Count || changedItemSortValue < newOrdering[currentInsertionIndex + 1].CachedSortValue))
                    {
                            changedItemInsertionIndex = currentInsertionIndex + 1;
                    }
                    else
                    {
                        changedItemInsertionIndex = BinarySearch(newOrdering, changedItemSortValue);
                    }

                    // since we're removing the item, it changes the index value from what was returned from BinarySearch
                    // so we need to adjust if the current index comes before the newIndex
                    if (currentIndex < changedItemInsertionIndex)
                        changedItemInsertionIndex--;

                    // refresh the cached sort value so it's in sync with the underlying data right now
                    changedItem.RefreshCachedSortValue();

                    // RemoveItemAt first.
                    newOrdering.RemoveAt(currentIndex);

                    // Insert the object at the new position.
                    newOrdering.Insert(changedItemInsertionIndex, changedItem);

                    // don't want to spend the time again figuring out where we inserted.
                    currentInsertionIndex = changedItemInsertionIndex;
                }

                // Since we ended with a completely resorted list, instead of Move, we SetRange.
                this.collection.SetRange(newOrdering);
            }
            // fire the CollectionChanged event
            this.OnCollectionChanged();

        }
        /// <summary>
        /// Items are matched by QueueGuid against OrderedItemId; changed items with no match are
        /// ignored.
        /// </summary>
        private void HandleRemove(Guid changeID, IEnumerable<IOrderedMediaItem> changedItems)
        {
            if (changedItems != null)
            {
                // first, get the queue items synced up
                List<QueueItemViewModel> itemsToRemove = (from item in this.collection
                                                          join changeItem in changedItems
                                                            on item.QueueGuid equals changeItem.OrderedItemId
                                                          select item).ToList();

                // remove items
                this.collection.RemoveRange(itemsToRemove);

                // fire selection changed event
                this.OnSelectionChanged(changeID, OrderedListSelectionAction.Remove, null);

                // fire the CollectionChanged event
                this.OnCollectionChanged();
            }
        }
        private void HandleClear(Guid changeID)
        {
            // just clear them from the observable and the backing store
            this.collection.Clear();

            // fire selection changed event
            this.OnSelectionChanged(changeID, OrderedListSelectionAction.Clear, null);

            // fire the CollectionChanged event
            this.OnCollectionChanged();
        }
        private void HandleReset(Guid changeID)
        {
            // refresh
            this.Refresh();

            // as there is no indicator of what happened, send a clear action so everything resets
            // fire selection changed event
            this.OnSelectionChanged(changeID, OrderedListSelectionAction.Clear, null);

            // fire the CollectionChanged event
            this.OnCollectionChanged();

        }


        /// <summary>
        /// Returns the index where searchValue belongs in a list sorted ascending by
        /// CachedSortValue; an equal value returns that item's index. Example: values 1, 3, 5 and
        /// search 4 gives 2; an empty list gives 0.
        /// </summary>
        private static int BinarySearch(IList<QueueItemViewModel> searchList, double searchValue)
        {
            int min = 0;
            int max = searchList.Count - 1;
            if (max < 0)
                return 0;
            while (min <= max)
            {
                // calculate a new midpoint
                int mid = (min + max) / 2;

                // check for boundary condition
                if (mid == 0 && searchValue < searchList[0].CachedSortValue)
                    return 0;
                // Covers a value above the last item, which would otherwise read past the end at
                // mid + 1.
                if (mid == searchList.Count - 1 && searchValue > searchList[mid].CachedSortValue)
                    return mid + 1;

                // perform tests
                if (searchValue > searchList[mid].CachedSortValue)
                {
                    // The bound check at the last index above makes mid + 1 valid here.
                    if (searchValue <= searchList[mid + 1].CachedSortValue)
                        return mid + 1;
                    min = mid + 1;
                }
                else if (searchValue < searchList[mid].CachedSortValue)
                {
                    // When mid is 0 the earlier check has already returned, so mid - 1 is valid.
                    if (searchValue >= searchList[mid - 1].CachedSortValue)
                        return mid;
                    max = mid - 1;
                }
                else
                {
                    return mid;
                }
            }
            // Reached only if the loop ends without a match, which the neighbour checks above
            // prevent for a sorted list.
            return -1;
        }

        private void Refresh()
        {
            // we need to execute on the observablecollections UI thread
            if (this.dispatcher.CheckAccess())
                this.DispatchedRefresh();
            else
                this.dispatcher.Invoke(new Action(this.DispatchedRefresh));
        }

        private List<QueueItemViewModel> GetObservableCopy(IEnumerable<IOrderedMediaItem> queueCopy)
        {
            var observableCopy = from x in queueCopy
                                        select new QueueItemViewModel(x, searchTermFunction);

            return observableCopy.ToList();

        }

        /// <summary>
        /// Orders by the Order value ascending; the caller must not pass null items.
        /// </summary>
        private class OrderedListItemComparer : IComparer<IOrderedMediaItem>
        {
            public int Compare(IOrderedMediaItem x, IOrderedMediaItem y)
            {
                return x.Order.CompareTo(y.Order);
            }
        }
        private void OnSelectionChanged(Guid changeId, OrderedListSelectionAction action, IEnumerable<QueueItemViewModel> items)
        {
            // Copying the delegate first avoids a race with unsubscribing between the null check
            // and the call.
            var handler = this.SelectionChanged;
            if (handler != null)
            {
                handler(this, new BufferedObservableCollectionSelectionChangedEventArgs<QueueItemViewModel>(changeId, action, items));
            }
        }
        private void OnCollectionChanged()
        {
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
