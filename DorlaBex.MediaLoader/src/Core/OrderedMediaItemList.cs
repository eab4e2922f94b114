/*
 * Keeps an ordered list of media items in memory as a linked list, where each item carries a
 * floating-point sort value, and writes the list's own edits to a backing table of rows of type T.
 * The list loads from the table the first time InMemoryList is read; until then the database and
 * library change handlers ignore notifications. Inserts and moves compute sort values that fall
 * between an anchor item and its successor, so only the touched rows are rewritten. A full
 * renumbering runs when a gap becomes too narrow for doubles. List changes happen under
 * ListSyncRoot, and change events are queued on a producer from the async event manager rather
 * than raised inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Threading;
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Core.DataAccess;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Subclasses choose the row type T; entity update messages are registered under typeof(T), and
    /// the table works with rows of that type.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    abstract class OrderedMediaItemList<T> : IOrderedMediaItemList, ICleanup
        where T : OrderedItemRowBase
    {
        /// <summary>
        /// Step between sort values when items go after the last node or into an empty list. For
        /// example, three items appended after an item valued 5 get about 6, 7 and 8, before the
        /// small random widening in CalcSortValue.
        /// </summary>
        private const int SORT_VALUE_INCREMENT = 1;
        private IMediaItemLibrary library;
        private MessagePublisher messagePublisher;
        private IAsyncEventManager<OrderedListChangedEventArgs> asyncEventManager;
        private IAsyncCommandManager asyncCommandManager;
        private OrderedMediaItemTable<T> table;
        /// <summary>
        /// Set only after InitialLoadFromDatabase has appended every group; the InMemoryList getter
        /// and both change handlers check it.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Created on first use through OffsetRandomizer and read only by CalcSortValue.
        /// </summary>
        private Random offsetRandomizer;

        /// <summary>
        /// Provides notification of changes in the list contents.
        /// </summary>
        public event EventHandler<OrderedListChangedEventArgs> Changed
        {
            // Subscriptions go straight to the async event manager, which is where OnChanged
            // queues its events through a producer.
            add { this.asyncEventManager.Changed += value; }
            remove { this.asyncEventManager.Changed -= value; }
        }

        private Random OffsetRandomizer
        {
            get
            {
                if (this.offsetRandomizer == null)
                    this.offsetRandomizer = new Random();
                return this.offsetRandomizer;
            }
        }

        /// <summary>
        /// Gets the asynchronous command manager.
        /// </summary>
        /// <value>The asynchronous command manager.</value>
        protected IAsyncCommandManager AsyncCommandManager
        {
            get { return this.asyncCommandManager; }
        }

        /// <summary>
        /// Gets the abort manager.
        /// </summary>
        /// <value>The abort manager.</value>
        protected AbortManager AbortManager
        {
            get { return this.abortManager; }
        }

        /// <summary>
        /// Gets the asynchronous event manager.
        /// </summary>
        /// <value>The asynchronous event manager.</value>
        protected IAsyncEventManager<OrderedListChangedEventArgs> AsyncEventManager
        {
            get { return this.asyncEventManager; }
        }

        /// <summary>
        /// Gets the consolidated progress manager.
        /// </summary>
        /// <value>The consolidated progress manager.</value>
        protected ConsolidatedProgress ConsolidatedProgressManager
        {
            get { return this.consolidatedProgress; }
        }

        /// <summary>
        /// Gets the in-memory list of items.
        /// </summary>
        /// <value>The in-memory list.</value>
        protected LinkedList<OrderedMediaItem> InMemoryList
        {
            get
            {
                // Reading this property triggers the one-time load from the table, so any member
                // that touches the list loads it first. The load writes to the backing field
                // directly, which keeps it from re-entering this getter.
                if (this.isLoaded == false)
                    this.InitialLoadFromDatabase();

                return this._inMemoryList;
            }
        }

        /// <summary>
        /// Gets the objects on which synchronization (locking) is performed on <see cref="InMemoryList"/>.
        /// </summary>
        /// <value>The list sync root.</value>
        protected object ListSyncRoot
        {
            // The backing field is never replaced, because Clear empties it in place. This lock
            // object therefore stays the same for the instance's lifetime, and reading it does not
            // trigger the load.
            get { return ((ICollection)this._inMemoryList).SyncRoot; }
        }

        /// <summary>
        /// The table to perform database operations on.
        /// </summary>
        /// <value>The table.</value>
        protected OrderedMediaItemTable<T> Table
        {
            get { return this.table; }
        }

        #region IOrderedMediaItemList members

        /// <summary>
        /// Gets the progress which represents the work done on this in instance.
        /// </summary>
        public INotifiableProgress Progress
        {
            get { return this.consolidatedProgress; }
        }

        /// <summary>
        /// Gets the object which represents the running operations and the ability
        /// to abort them.
        /// </summary>
        public IAbortable Abortable
        {
            get { return this.abortManager; }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="IOrderedMediaItemList"/> instance.
        /// </summary>
        /// <returns>The number of elements contained in the <see cref="IOrderedMediaItemList"/> instance.</returns>
        public int Count
        {
            get
            {
                // The lock is taken before InMemoryList is read, so a first call performs the
                // initial load while holding the lock; the load's own lock on the same object
                // re-enters.
                lock (this.ListSyncRoot)
                {
                    return this.InMemoryList.Count;
                }
            }
        }

        /// <summary>
        /// Gets the bottom item in the list.
        /// </summary>
        /// <returns>The bottom item in the list, or NULL if no items are in the list.</returns>
        public IOrderedMediaItem BottomItem
        {
            get
            {
                lock (this.ListSyncRoot)
                {
                    // LinkedList.Last is null for an empty list, which falls through to the null
                    // return below.
                    var bottomNode = this.InMemoryList.Last;
                    if (bottomNode != null) return bottomNode.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the top item in the list.
        /// </summary>
        /// <returns>The top item in the list, or NULL if no items are in the list.</returns>
        public IOrderedMediaItem TopItem
        {
            get
            {
                lock (this.ListSyncRoot)
                {
                    // LinkedList.First is null for an empty list, giving the null result.
                    var topNode = this.InMemoryList.First;
                    if (topNode != null) return topNode.Value;
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Aggregates the progress of each running insert or shuffle. An entry is added when such
        /// an operation starts and removed when it returns.
        /// </summary>
        private ConsolidatedProgress consolidatedProgress = new ConsolidatedProgress();
        /// <summary>
        /// Holds one abort handle per running insert or shuffle, each wrapping that operation's
        /// token source, and is exposed through Abortable.
        /// </summary>
        private AbortManager abortManager = new AbortManager();
        /// <summary>
        /// The head holds the lowest sort value. Each OrderedMediaItem records its own node through
        /// SetOwnerItem, which lets Move, Remove and the anchors reach a position directly.
        /// </summary>
        private LinkedList<OrderedMediaItem> _inMemoryList = new LinkedList<OrderedMediaItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedMediaItemList&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="asyncCommandManager">The async command manager.</param>
        /// <param name="messagePublisher">The message publisher.</param>
        /// <param name="table">The table.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        internal OrderedMediaItemList(IMediaItemLibrary library, IAsyncCommandManager asyncCommandManager,
                                      MessagePublisher messagePublisher, OrderedMediaItemTable<T> table)
        {
            // NullException yields an exception for a null argument and null otherwise, and ??
            // keeps the first one found, so a null library is reported before a null table.
            var ex = ErrorGenerator.NullException(library, "library") ??
                     ErrorGenerator.NullException(table, "table");
            if (ex != null)
                throw ex;

            this.table = table;
            this.library = library;
            this.messagePublisher = messagePublisher;
            this.asyncEventManager = new AsyncEventManager<OrderedListChangedEventArgs>();
            this.asyncCommandManager = asyncCommandManager;

            // Entity update messages for T drive SyncDeletes, SyncInserts and
            // SyncUpdatesFromDatabase, and the library's set-change event drops items whose media
            // item left the library. Cleanup removes both subscriptions.
            messagePublisher.Register<EntityUpdateEvent>(typeof(T), this.OrderedMediaItemChangedMessage);
            this.library.MediaItemSetChanged += this.LibraryChangedEventHandler;
        }

        /// <summary>
        /// Dispatches database change notifications by type. Removes and inserts are applied on the
        /// calling thread; updates are wrapped in a command and queued on the async command
        /// manager, so they run later. Other change types are ignored, and before the first load
        /// nothing is done because the load reads the current table anyway.
        /// </summary>
        private void OrderedMediaItemChangedMessage(EntityUpdateEvent eventData)
        {
            if (this.isLoaded == false)
                return;

            if (eventData.ChangeType == DirtyType.Remove)
            {
                this.SyncDeletesFromDatabase(eventData.ChangedItemIds);
            }
            else
            {
                if (eventData.ChangeType == DirtyType.Insert)
                {
                    this.SyncInsertsFromDatabase(eventData.ChangedItemIds);
                }
                else
                {
                    if (eventData.ChangeType == DirtyType.Update)
                    {
                        // The closure captures eventData, so the ids are read when the queued
                        // command runs.
                        Action action = () => { this.SyncUpdatesFromDatabase(eventData.ChangedItemIds); };
                        ActionCommand command = new ActionCommand(action);
                        asyncCommandManager.QuickEnqueue(command);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the specified playlists.
        /// </summary>
        /// <param name="playlists">The playlists.</param>
        /// <param name="insertAfterThisItem">The insert after this item.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void InsertPlaylists(IEnumerable<MediaLocationInfo> playlists, 
            IOrderedMediaItem insertAfterThisItem)
        {
            var ex = ErrorGenerator.NullException(playlists, "playlists");
            if (ex != null)
                throw ex;

            // The library must also implement IMediaItemLibraryAdvanced, otherwise this cast
            // throws InvalidCastException. The returned progress and token source are registered
            // only around the synchronous AddItems call, so Progress and Abortable show this
            // insert while it runs.
            var asyncHandles = ((IMediaItemLibraryAdvanced)this.library).AddPlaylistsAsync(playlists);
            this.consolidatedProgress.Add(asyncHandles.Progress);
            IAbortable abortable = new AbortHandle(asyncHandles.TokenSource);
            this.abortManager.Add(abortable);

            this.AddItems(asyncHandles.Progress, asyncHandles.TokenSource.Token, 
                asyncHandles.Items, insertAfterThisItem);

            this.consolidatedProgress.Remove(asyncHandles.Progress);
            this.abortManager.Remove(abortable);
        }

        /// <summary>
        /// Inserts the contents of the specified directories.
        /// </summary>
        /// <param name="directories">The directories.</param>
        /// <param name="includeSubdirectories">if set to <c>true</c> then subdirectories will be included.</param>
        /// <param name="insertAfterThisItem">The insert after this item.</param>
        public void Insert(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories, 
            IOrderedMediaItem insertAfterThisItem)
        {

            var ex = ErrorGenerator.NullException(directories, "directories");
            if (ex != null)
                throw ex;

            // Same pattern as InsertPlaylists, with includeSubdirectories passed through to the
            // library. The items AddItems enumerates come from the returned handles, and their
            // token lets Abortable stop the insert between items.
            var asyncHandles = ((IMediaItemLibraryAdvanced)this.library).AddDirectoriesAsync(directories, includeSubdirectories);
            this.consolidatedProgress.Add(asyncHandles.Progress);
            IAbortable abortable = new AbortHandle(asyncHandles.TokenSource);
            this.abortManager.Add(abortable);

            this.AddItems(asyncHandles.Progress, asyncHandles.TokenSource.Token, asyncHandles.Items, insertAfterThisItem);

            this.consolidatedProgress.Remove(asyncHandles.Progress);
            this.abortManager.Remove(abortable);
        }

        /// <summary>
        /// Inserts the specified media locations after insertAfterThisItem.
        /// </summary>
        /// <param name="locations">The locations.</param>
        /// <param name="insertAfterThisItem">Inserts the items after this item.</param>
        public void Insert(IEnumerable<MediaLocationInfo> locations, IOrderedMediaItem insertAfterThisItem)
        {

            var ex = ErrorGenerator.NullException(locations, "locations");
            if (ex != null)
                throw ex;

            // Same pattern again for plain media locations: register the progress and abort
            // handle, add through AddItems, then unregister both.
            var asyncHandles = ((IMediaItemLibraryAdvanced)this.library).AddMediaLocationsAsync(locations);
            this.consolidatedProgress.Add(asyncHandles.Progress);
            IAbortable abortable = new AbortHandle(asyncHandles.TokenSource);
            this.abortManager.Add(abortable);

            this.AddItems(asyncHandles.Progress, asyncHandles.TokenSource.Token, asyncHandles.Items, insertAfterThisItem);

            this.consolidatedProgress.Remove(asyncHandles.Progress);
            this.abortManager.Remove(abortable);
        }

        /// <summary>
        /// Inserts the specified items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="insertAfterThisItem">The insert after this item.</param>
        public void Insert(IEnumerable<IMediaItemReadOnly> items, IOrderedMediaItem insertAfterThisItem)
        {
            var ex = ErrorGenerator.NullException(items, "items");
            if (ex != null)
                throw ex;

            // These are already library items, so no handles are created. There is no progress to
            // report, and CancellationToken.None means AddItems never stops early.
            AddItems(null, CancellationToken.None, items, insertAfterThisItem);
        }

        /// <summary>
        /// Moves the specified items to after the item specified.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="moveToAfterThisItem">The move to after this item.</param>
        public void Move(IEnumerable<IOrderedMediaItem> items, IOrderedMediaItem moveToAfterThisItem)
        {
            var ex = ErrorGenerator.NullException(items, "items");
            if (ex != null)
                throw ex;

            // A null anchor means the items go to the front of the list.
            LinkedListNode<OrderedMediaItem> startNode = null;
            if (moveToAfterThisItem != null)
                startNode = ((OrderedMediaItem)moveToAfterThisItem).OwnerItem;
            
            bool recalcAllSortValues = false;

            // Every Move event of this call goes through one producer.
            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                // The items are captured once, so itemsToMove.Count, which sizes every sort-value
                // gap, stays fixed for the whole loop.
                var itemsToMove = (from x in items select x as OrderedMediaItem).ToList();
                lock (this.ListSyncRoot)
                {
                    CalculatedSortValue? calculatedSortValue = null;
                    var newSortValue = 0.0;

                    foreach (var itemToMove in itemsToMove)
                    {
                        if (startNode != null) 
                        {
                            // if the start node is no longer part of this list, move to the front of the list
                            if (this.InMemoryList != startNode.List)
                                startNode = null;
                        }

                        // An item that is already the anchor, or directly follows it, keeps its
                        // node and sort value. The anchor advances, and later moved items get
                        // values from the new anchor. Moving [A, B] after X when the list is
                        // X, A, B changes nothing.
                        if (startNode != null)
                        {
                            // if the already starts after the start node, or the start node, do
                            // nothing and leave the order as it is
                            if (itemToMove.OwnerItem == startNode || itemToMove.OwnerItem == startNode.Next)
                            {
                                startNode = startNode.Next;
                                calculatedSortValue = null;
                                continue;
                            }
                        }

                        // The item's node leaves the list before the gap is calculated, so
                        // CalcSortValue reads the anchor's current successor rather than the item
                        // being moved.
                        this.InMemoryList.Remove(itemToMove.OwnerItem);

                        // One calculation per run of moved items gives evenly spaced values for that run.
                        // It is sized by the total item count, so the skipped items simply leave
                        // some of the gap unused.
                        if (calculatedSortValue == null)
                        {
                            calculatedSortValue = this.CalcSortValue(startNode, itemsToMove.Count);
                            // The first value is one step past the anchor, not the anchor's own
                            // value. For example, with an anchor at 1.0, a successor at 2.0 and
                            // three items, the gap is divided by 4 for a step of 0.25 plus a small
                            // random share, giving about 1.25, 1.5 and 1.75.
                            newSortValue = calculatedSortValue.Value.SortValueStart + calculatedSortValue.Value.SortValueInc;
                            // One narrow gap sets the flag for the whole call; the new positions
                            // in memory are still applied.
                            if (calculatedSortValue.Value.PrecisionProblemDetected)
                                recalcAllSortValues = true;
                        }
                        else
                        {
                            newSortValue += calculatedSortValue.Value.SortValueInc;
                        }

                        itemToMove.Order = newSortValue;
                        this.AddToListAfterItem(startNode, itemToMove);
                        // The moved item becomes the new anchor, so the next one lands directly
                        // after it and the run keeps the order of the items argument.
                        startNode = itemToMove.OwnerItem;
                    }

                    // After a precision problem the partial values are neither written nor
                    // announced. SortValueFullRecalc below rewrites every row and queues its own
                    // event instead.
                    if (recalcAllSortValues == false)
                    {
                        // items is the original argument, so items that kept their place are
                        // written too, with their unchanged values.
                        this.table.UpdateSortValue(items);
                        this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Move, items);
                    }
                }
			}

            // Runs after the lock and producer are released; SortValueFullRecalc takes both again
            // itself.
            if (recalcAllSortValues)
                this.SortValueFullRecalc();
        }

        /// <summary>
        /// Shuffles the items in this list.
        /// </summary>
        public void Shuffle()
        {
            // Handles are created so that the shuffle appears in Progress and Abortable while it
            // runs.
            IAsyncHandles asyncHandles = new AsyncHandles(this.AsyncCommandManager);
            this.consolidatedProgress.Add(asyncHandles.Progress);
            IAbortable abortable = new AbortHandle(asyncHandles.TokenSource);
            this.abortManager.Add(abortable);

            var localProgress = asyncHandles.Progress;

            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                lock (this.ListSyncRoot)
                {
                    localProgress.SetIndeterminateState(false);
                    // The maximum is the item count and each re-added node steps once, so progress
                    // runs from 0 to N.
                    localProgress.SetMaximum(this.InMemoryList.Count);

                    var sortValue = 1;
                    // Nodes() yields the LinkedListNode objects themselves. Clear detaches them,
                    // and AddLast re-adds the same node objects, so every item's OwnerItem
                    // reference stays valid without SetOwnerItem.
                    var items = this.InMemoryList.Nodes().Shuffle().ToList();
                    this.InMemoryList.Clear();
                    foreach (var item in items)
                    {
                        var node = (OrderedMediaItem)item.Value;
                        // Values are renumbered 1, 2, 3 and so on in the new order, which also
                        // removes any crowding left by earlier gap-splitting inserts.
                        node.Order = sortValue++;
                        this.InMemoryList.AddLast(item);
                        localProgress.StepValue();
                    }

                    var sourceItems = this.InMemoryList.Cast<IOrderedMediaItem>().ToList();
                    // Every row's value changes, so the whole list is written. The Shuffle event
                    // carries all items in their new order.
                    this.table.UpdateSortValue(sourceItems);
                    this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Shuffle, sourceItems);
                }

                localProgress.SetDone();
            }

            this.consolidatedProgress.Remove(asyncHandles.Progress);
            this.abortManager.Remove(abortable);
        }

        /// <summary>
        /// Removes the specified items.
        /// </summary>
        /// <param name="items">The items.</param>
        public void Remove(IEnumerable<IOrderedMediaItem> items)
        {
            var ex = ErrorGenerator.NullException(items, "items");
            if (ex != null)
                throw ex;

            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                List<OrderedMediaItem> list = null;
                lock (this.ListSyncRoot)
                {
                    // We join with our list because, the items there CANNOT
                    // be used to replace anything in this list. They are
                    // readonly versions of the IOrderedMediaItems we're going used.
                    list = (from qi in this.InMemoryList join ri in items on qi.OrderedItemId
                                equals ri.OrderedItemId select qi).ToList();
                }

                // Matches are removed in groups, each under its own lock and with its own change
                // id. Other threads can take the lock between groups, and listeners get one Remove
                // event per group, while each group's rows are deleted from the table.
                foreach (var groupedItems in list.GetGroupedEnumerators(1000))
                {
                    var groupedOwnerItems = groupedItems.Select(x => x.OwnerItem);

                    lock (this.ListSyncRoot)
                    {
                        this.InMemoryList.SafeRemoveRange(groupedOwnerItems);
                        this.table.Remove(groupedItems.Cast<IOrderedMediaItem>());
                        this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Remove, groupedItems.Cast<IOrderedMediaItem>());
                    }
                }
            }
        }

        /// <summary>
        /// Removes duplicates from this list.
        /// </summary>
        public void RemoveDuplicates(IEnumerable<IOrderedMediaItem> selectedItems)
        {
            // Keeps one item per media item id and removes the rest through Remove. Selected items
            // win: their ids are seeded first, so every other copy is removed, while for
            // unselected ids the first copy in list order stays. For example, list A1, B, A2 with
            // A2 selected removes A1. A null selection keeps the earliest copy of each id.
            Queue<IOrderedMediaItem> itemsToRemove = null;
            List<IOrderedMediaItem> workingItems = null;
            HashSet<Guid> distinctMediaItemIds = new HashSet<Guid>();

            itemsToRemove = new Queue<IOrderedMediaItem>();
            lock (this.ListSyncRoot)
            {
                workingItems = this.InMemoryList.Cast<IOrderedMediaItem>().ToList();
            }

            // Workaround for WPF/Caliburn: If an itemscontrol has multiple namespaces of a single object,
            // occasionally multiple copies of an object will appear in the selected items list.
            if (selectedItems != null)
            {
                // Distinct with CompareOrderedItems collapses the selection by media item id
                // rather than ordered item id. If two copies of one media item are selected, only
                // the first stays selected and the other is treated as a duplicate.
                var selectedItemsList = selectedItems.Distinct(new CompareOrderedItems()).ToList();
                workingItems.RemoveRange(selectedItemsList);

                foreach (var item in selectedItemsList)
                    distinctMediaItemIds.Add(item.Item.MediaItemId);
            }

            foreach (var item in workingItems)
            {
                // HashSet.Add returns false for an id already seen, which marks this item as a
                // duplicate.
                if (distinctMediaItemIds.Add(item.Item.MediaItemId) == false)
                    itemsToRemove.Enqueue(item);
            }

            // Remove matches the queue against the in-memory list by ordered item id, deletes the
            // rows from the table and queues Remove events.
            if (itemsToRemove.Count > 0)
                this.Remove(itemsToRemove);
        }

        /// <summary>
        /// List to reflect clear in target.
        /// </summary>
        public void Clear()
        {
            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                lock (this.ListSyncRoot)
                {
                    // The items are copied before Clear so their rows can still be deleted from
                    // the table. The Clear event carries null rather than the removed items.
                    var items = this.InMemoryList.ToList();
                    this.InMemoryList.Clear();
                    this.table.Remove(items.Cast<IOrderedMediaItem>());
                    this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Clear, null);
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while the list keeps
        /// changing.
        /// </summary>
        public IEnumerable<IOrderedMediaItem> RetrieveItems()
        {
            List<IOrderedMediaItem> list = null;
            lock (this.ListSyncRoot)
            {
                list = new List<IOrderedMediaItem>(this.InMemoryList.Cast<IOrderedMediaItem>());
            }

            return list;
        }

        /// <summary>
        /// Removes from memory every ordered item whose media item was removed from the library;
        /// the table rows are not touched. Other set-change actions are ignored, as is everything
        /// before the first load.
        /// </summary>
        private void LibraryChangedEventHandler(Object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            if (this.isLoaded == false)
                return;

            if (e.Action == SetChangedAction.Remove)
            {
                using (var delayedEvents = this.asyncEventManager.NewProducer())
                {
                    lock (this.ListSyncRoot)
                    {
                        // The join on media item id matches every copy of a removed media item,
                        // not just one.
                        var orderedItemsRemoved = (from orderedItem in this.InMemoryList 
                                                   join mediaItem in e.ChangedItems on orderedItem.Item.MediaItemId
                                                       equals mediaItem.MediaItemId
                                                   select orderedItem).ToList();

                        if (orderedItemsRemoved.Count > 0)
                        {
                            this.InMemoryList.RemoveRange(orderedItemsRemoved);
                            this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Remove,
                                           orderedItemsRemoved.Cast<IOrderedMediaItem>());
                        }
                    }
                }
            }
        }

        private void SynchronizerDownloadAppliedEventHandler(Object sender, DownloadChangesAppliedEventArgs e)
        {
        }

        #region ICleanup members

        /// <summary>
        /// Unsubscribes the two notification sources registered in the constructor, so the instance
        /// stops reacting to library and database changes.
        /// </summary>
        public void Cleanup()
        {
            if (this.library != null)
                this.library.MediaItemSetChanged -= this.LibraryChangedEventHandler;

            if (this.messagePublisher != null)
                this.messagePublisher.Unregister<EntityUpdateEvent>(typeof(T), this.OrderedMediaItemChangedMessage);
        }

        #endregion

        /// <summary>
        /// Only queues the event on the producer passed in. Callers open that producer with using
        /// around the whole change and pass the same one for every event of that change.
        /// </summary>
        protected void OnChanged(IAsyncWorkerQueueProducer<EventQueueItem<OrderedListChangedEventArgs>> delayedEvents,
                                 Guid changeId, OrderedListChangedAction action, IEnumerable<IOrderedMediaItem> changeItems)
        {
            delayedEvents.EnqueueEvent(this, new OrderedListChangedEventArgs(changeId, action, changeItems));
        }

        private void InitialLoadFromDatabase()
        {
            InitialLoadFromDatabaseCallback();
        }

        private void InitialLoadFromDatabaseCallback()
        {
            // Rows are read in groups. Each group's distinct media ids are fetched from the
            // library in one call and then joined back to the rows.
            foreach (var groupedItems in this.table.RetrieveAll().GetGroupedEnumerators(1000))
            {
                var mediaItemIds = (from x in groupedItems select x.MediaItemId).Distinct();
                var mediaItems = this.library.RetrieveItems(mediaItemIds);

                // This is an inner join, so rows whose media item the library did not return stay
                // out of the list. One media item may match several rows and become several
                // ordered items.
                var joined = from mediaItem in mediaItems
                             join rawItem in groupedItems on mediaItem.MediaItemId
                             equals rawItem.MediaItemId
                             select new { mediaItem, rawItem };

                // Sorting happens within a group; the groups are appended one after another in the
                // order RetrieveAll yields them.
                var newItems =
                    (from d in joined orderby d.rawItem.SortValue select
                        new OrderedMediaItem(d.rawItem.ItemId, d.rawItem.SortValue, d.mediaItem)).ToList();

                lock (this.ListSyncRoot)
                {
                    foreach (var item in newItems)
                        item.SetOwnerItem(this._inMemoryList.AddLast(item));
                }
            }

            // Set only after every group is in memory, so handlers that check isLoaded do not act
            // on a half-loaded list.
            this.isLoaded = true;
        }

        /// <summary>
        /// Creates an ordered item for each library item and places the run right after
        /// insertAfterThisItem, or at the front when it is null, keeping the input order. Each
        /// group gets one sort-value calculation, one table insert and one queued Add event, and
        /// every group of the call shares one change id.
        /// </summary>
        private void AddItems(SimpleProgress progress, CancellationToken cancellationToken,
            IEnumerable<IMediaItemReadOnly> itemsToAdd, IOrderedMediaItem insertAfterThisItem)
        {
            var insertAfterThisQueueItem = insertAfterThisItem as OrderedMediaItem;
            ArgumentException ex = ErrorGenerator.NullException(itemsToAdd, "itemsToAdd");
            // An anchor that is not an OrderedMediaItem has no list node, so it is rejected with
            // an ArgumentException.
            if ((ex == null) && (insertAfterThisItem != null) && (insertAfterThisQueueItem == null))
                ex = new ArgumentException("IQueueItem not managed by this object.", "insertAfterThisItem");

            if (ex != null)
                throw ex;

            if (progress != null)
                progress.SetIndeterminateState(true);

            List<IOrderedMediaItem> itemsToInsert = null;
            LinkedListNode<OrderedMediaItem> startNode = null;

            if (insertAfterThisItem != null)
                startNode = insertAfterThisQueueItem.OwnerItem;

            if (cancellationToken.IsCancellationRequested && (progress != null))
            {
                progress.SetDone();
                return;
            }

            var changeId = Guid.NewGuid();
            bool recalcAllSortValues = false;

            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                foreach (var groupedItems in itemsToAdd.GetGroupedEnumerators(10, 1000))
                {
                    // The group is materialised first so that its count, which sizes the gap, is
                    // known before the first insert.
                    var groupedItemsList = groupedItems.ToList();
                    lock (this.ListSyncRoot)
                    {
                        CalculatedSortValue? calculatedSortValue = null;
                        var newSortValue = 0.0;

                        foreach (var item in groupedItemsList)
                        {
                            if (cancellationToken.IsCancellationRequested)
                                break;

                            if (startNode != null) 
                            {
                                // if the start node, exists but is no longer valid, then use NULL for the startnode,
                                // which means the item will be added to the front of the list.
                                if (this.InMemoryList != startNode.List)
                                    startNode = null;
                            }

                            if (calculatedSortValue == null)
                            {
                                calculatedSortValue = this.CalcSortValue(startNode, groupedItemsList.Count);
                                newSortValue = calculatedSortValue.Value.SortValueStart + calculatedSortValue.Value.SortValueInc;
                                // Once set, the flag stays set for later groups. Those rows are
                                // still inserted with their crowded values and are renumbered
                                // afterwards.
                                if (recalcAllSortValues == false)
                                    recalcAllSortValues = calculatedSortValue.Value.PrecisionProblemDetected;
                            }
                            else
                            {
                                newSortValue += calculatedSortValue.Value.SortValueInc;
                            }

                            var newItem = new OrderedMediaItem(Guid.NewGuid(), newSortValue, item);
                            this.AddToListAfterItem(startNode, newItem);
                            if (itemsToInsert == null)
                                itemsToInsert = new List<IOrderedMediaItem>();
                            
                            itemsToInsert.Add(newItem);
                            // The new item becomes the anchor, so the next one follows it and
                            // later groups continue from the end of this run.
                            startNode = newItem.OwnerItem;

                            if (progress != null)
                                progress.StepValue();
                        }

                        // Rows are inserted even after a precision problem; only the Add event is
                        // held back. In that case listeners get just the Shuffle event with null
                        // items from SortValueFullRecalc.
                        this.table.Insert(itemsToInsert);
                        if (recalcAllSortValues == false)
                            this.OnChanged(delayedEvents, changeId, OrderedListChangedAction.Add, itemsToInsert);

                        // Reset so the next group builds its own list for its table insert and
                        // event.
                        itemsToInsert = null;
                    }
                }
            }

            /* 
             * recalc as a double-precision safeguard. Do this outside of the above, so
             * that at least the inserts will get done.
             */
            if (recalcAllSortValues)
                this.SortValueFullRecalc();

            if (progress != null)
                progress.SetDone();
        }

        /// <summary>
        /// Returns where a run of new values starts and the step between them, so that the run fits
        /// strictly between the anchor and its successor. The start is the anchor's value, or 0
        /// when there is no valid anchor, and callers add one step before the first use. The flag
        /// reports a gap too narrow for doubles.
        /// </summary>
        private CalculatedSortValue CalcSortValue(LinkedListNode<OrderedMediaItem> startNode,
            int numberOfItems)
        {
            // n items split a gap into n + 1 parts, so the last item stays below the successor.
            // For example, a gap from 2.0 to 4.0 with 3 items gives a step of 0.5 and values 2.5,
            // 3.0 and 3.5.
            numberOfItems++;
            var precisionProblemDetected = false;

            double sortValueInc = 0;
            double sortValueStart = 0;
            // if we didn't get a reference to the last item in the list, we will just
            // go from 0 to 1, so we add numberOfItems to the sortValueStart
            lock (this.ListSyncRoot)
            {
                if ((startNode == null) || (this.InMemoryList != startNode.List))
                {
                    // Without an anchor the run goes in front of the first item, between 0 and its
                    // value; a first item at 1.0 with 3 items gives about 0.25, 0.5 and 0.75. A
                    // first value of 0 or less gives a step of zero or below, which the flag
                    // catches.
                    if (this.InMemoryList.First != null)
                    {
                        var firstItemSortValue = this.InMemoryList.First.Value.Order;
                        sortValueInc = firstItemSortValue / numberOfItems;
                        precisionProblemDetected = (sortValueStart + sortValueInc <= sortValueStart)
                                                   || (sortValueStart + sortValueInc >= firstItemSortValue);
                    }
                    else
                    {
                        sortValueInc = SORT_VALUE_INCREMENT;
                    }
                }
                else
                {
                    var startNodeSortValue = startNode.Value.Order;
                    sortValueStart = startNodeSortValue;

                    if (startNode.Next != null)
                    {
                        var nextNodeSortValue = startNode.Next.Value.Order;
                        sortValueInc = (nextNodeSortValue - startNodeSortValue) /
                                       numberOfItems;
                        // Flags neighbours that are equal or out of order, and steps so small that
                        // adding one to the anchor's value gives the same double or reaches the
                        // successor.
                        precisionProblemDetected = (nextNodeSortValue <= startNodeSortValue)
                                                   || (sortValueStart + sortValueInc <= startNodeSortValue)
                                                   || (sortValueStart + sortValueInc >= nextNodeSortValue);
                    }
                    else
                    {
                        // Appending after the last item has no upper bound, so the fixed step is
                        // used.
                        sortValueInc = SORT_VALUE_INCREMENT;
                    }
                }
            }

            // The step is widened by r/1000 divided by (n + 1), with r drawn from 1 to 100. For k
            // items the last value is start + gap * k(k + 1 + r/1000)/(k + 1)^2, which stays below
            // the successor because r/1000 is at most 0.1.
            var randomOffset = (OffsetRandomizer.Next(100) + 1);

            // Avoid double-precision issues by applying a random offset
            sortValueInc += (sortValueInc / 1000 * randomOffset / numberOfItems);
            return new CalculatedSortValue(sortValueStart, sortValueInc, precisionProblemDetected);
        }

        /// <summary>
        /// Renumbers every item 1, 2, 3 and so on in list order, writes all values to the table and
        /// queues a Shuffle event with null items. This is the recovery path when CalcSortValue
        /// flags a precision problem.
        /// </summary>
        private void SortValueFullRecalc()
        {
            using (var delayedEvents = this.asyncEventManager.NewProducer())
            {
                lock (this.ListSyncRoot)
                {
                    var sortValue = 0.0;
                    foreach (var newItem in this.InMemoryList)
                    {
                        sortValue++;
                        newItem.Order = sortValue;
                    }

                    this.table.UpdateSortValue(this.InMemoryList.Cast<IOrderedMediaItem>());
                    this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Shuffle, null);
                }
            }
        }

        /// <summary>
        /// A null anchor inserts at the front. The returned node is the item's new OwnerItem, which
        /// callers use as the next anchor.
        /// </summary>
        private LinkedListNode<OrderedMediaItem> AddToListAfterItem(LinkedListNode<OrderedMediaItem> startNode,
            OrderedMediaItem newItem)
        {
            lock (this.ListSyncRoot)
            {
                if (startNode == null)
                    newItem.SetOwnerItem(this.InMemoryList.AddFirst(newItem));
                else
                    newItem.SetOwnerItem(this.InMemoryList.AddAfter(startNode, newItem));
            }

            return newItem.OwnerItem;
        }

        /// <summary>
        /// Places items that already carry sort values into their sorted position. The anchor
        /// starts at the last node and moves to each inserted item, so ascending items that belong
        /// at the end are appended without searching. An item that falls outside the gap after the
        /// anchor triggers a binary search over a snapshot array of the current list.
        /// </summary>
        private void InsertItemsToList(List<OrderedMediaItem> items)
        {
            LinkedListNode<OrderedMediaItem> startNode = this.InMemoryList.Last;

            foreach (var item in items)
            {
                // The anchor fits when its value is not above the item's and the next value, if
                // there is one, is not below it.
                if ((startNode == null) || (item.Order < startNode.Value.Order) ||
                    ((startNode.Next != null) && (item.Order > startNode.Next.Value.Order)))
                {
                    // BinarySearch needs the array sorted ascending by Order, and ToArray copies
                    // the whole list each time a search is needed.
                    startNode = BinarySearch(this.InMemoryList.ToArray(), item.Order);
                }

                startNode = AddToListAfterItem(startNode, item);
            }
        }

        /// <summary>
        /// Removes from memory the items whose ordered item ids arrived in a Remove message. The
        /// table is not written here, and a Remove event is queued only when something matched.
        /// </summary>
        private void SyncDeletesFromDatabase(IEnumerable<Guid> itemGuidsToRemove)
        {
            // The profiler is named with the id count and tagged after each step. SafeExit in the
            // finally block closes it even when a step throws.
            var perf = SpeedProfilerExtensions.SafeCreate(TimeSpan.FromSeconds(2), string.Format(CultureInfo.InvariantCulture,
                    "OrderList->SyncDeletesFromDatabase ({0})", itemGuidsToRemove.Count()));
            try
            {
                // A dictionary keyed by the ids themselves gives constant-time membership tests
                // while the whole list is scanned.
                var lookup = itemGuidsToRemove.ToDictionary(x => x);
                perf.SafeTag("lookup-init");
                using (var delayedEvents = this.asyncEventManager.NewProducer())
                {
                    lock (this.ListSyncRoot)
                    {
                        List<OrderedMediaItem> itemsToRemove = this.InMemoryList.Where(x => lookup.ContainsKey(x.OrderedItemId)).ToList();
                        perf.SafeTag("itemsToRemove");
                        if (itemsToRemove.Count > 0)
                        {
                            this.InMemoryList.RemoveRange(itemsToRemove);
                            perf.SafeTag("RemoveRange");
                            this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Remove,
                                            itemsToRemove.Cast<IOrderedMediaItem>());
                            perf.SafeTag("OnChanged");
                        }
                    }
                }
            }
            finally
            {
                perf.SafeExit();
            }
        }

        /// <summary>
        /// Sets the value and returns the same node, so the update can run inside a LINQ select.
        /// </summary>
        private static LinkedListNode<OrderedMediaItem> UpdateSortValue(
            LinkedListNode<OrderedMediaItem> node, double sortValue)
        {
            node.Value.Order = sortValue;
            return node;
        }

        /// <summary>
        /// Runs from the async command queue for Update messages. In-memory items whose ids were
        /// updated take the sort value from the freshly read row, are taken out of the list and
        /// re-inserted where that value places them, and one Move event is queued.
        /// </summary>
        private void SyncUpdatesFromDatabase(IEnumerable<Guid> itemGuidsToUpdate)
        {
            var perf = SpeedProfilerExtensions.SafeCreate(TimeSpan.FromSeconds(2), string.Format(CultureInfo.InvariantCulture,
                    "OrderList->SyncUpdatesFromDatabase ({0})", itemGuidsToUpdate.Count()));
            try
            {
                var lookup = itemGuidsToUpdate.ToDictionary(x => x);
                perf.SafeTag("lookup-init");
                lock (this.ListSyncRoot)
                {
                    List<LinkedListNode<OrderedMediaItem>> nodesToUpdate = this.InMemoryList.Nodes().Where(x => lookup.ContainsKey(x.Value.OrderedItemId)).ToList();
                    perf.SafeTag("MatchItemsToUpdate");
                    if (nodesToUpdate.Count > 0)
                    {
                        List<T> updates = this.Table.Retrieve(nodesToUpdate.Select(x => x.Value.OrderedItemId)).ToList();

                        perf.SafeTag("Table.Retrieve");
                        if (updates.Count > 0)
                        {
                            using (var delayedEvents = this.asyncEventManager.NewProducer())
                            {
                                var changeId = Guid.NewGuid();

                                // The select changes each node's Order while the query runs, and
                                // ToList forces that before the nodes are removed. Nodes without a
                                // returned row are neither changed nor moved.
                                List<LinkedListNode<OrderedMediaItem>> moveToBottomNodes =
                                    (from node in nodesToUpdate
                                     join row in updates on node.Value.OrderedItemId
                                        equals row.ItemId
                                     select UpdateSortValue(node, row.SortValue)).ToList();
                                perf.SafeTag("matching");

                                this.InMemoryList.RemoveRange(moveToBottomNodes);
                                perf.SafeTag("RemoveRange");

                                var moved = moveToBottomNodes.Select(x => x.Value).ToList();
                                // InsertItemsToList gives each moved item a new node and records
                                // it through SetOwnerItem; the removed nodes are no longer
                                // referenced by the items.
                                InsertItemsToList(moved);
                                perf.SafeTag("InsertItemsToList");
                                
                                this.OnChanged(delayedEvents, changeId, OrderedListChangedAction.Move,
                                               moved.Cast<IOrderedMediaItem>());
                                perf.SafeTag("OnChanged");
                            }
                        }
                    }
                }
            }
            finally
            {
                perf.SafeExit();
            }
        }

        /// <summary>
        /// Builds items for inserted rows and places them by their stored sort values under one
        /// lock, queuing one Add event when anything was added.
        /// </summary>
        private void SyncInsertsFromDatabase(IEnumerable<Guid> itemGuidsToInsert)
        {
            var perf = SpeedProfilerExtensions.SafeCreate(TimeSpan.FromSeconds(2), string.Format(CultureInfo.InvariantCulture,
                    "OrderList->SyncInsertsFromDatabase ({0})", itemGuidsToInsert.Count()));
            try
            {
                List<OrderedMediaItem> itemsToInsert = new List<OrderedMediaItem>();
                lock (this.ListSyncRoot)
                {
                    var itemRows = this.Table.Retrieve(itemGuidsToInsert).ToList();
                    perf.SafeTag("Table.Retrieve");
                    // Rows whose id is already in memory are skipped. Each added row is also put
                    // into this dictionary, so a row repeated in the batch is added only once.
                    var lookUpTable = this.InMemoryList.ToDictionary(x => x.OrderedItemId);
                    perf.SafeTag("lookup-init");
                    var query = this.library.RetrieveItems(itemRows.Select(x => x.MediaItemId).Distinct());
                    var dictionary = query.ToDictionary(y => y.MediaItemId);
                    perf.SafeTag("lookup-mediaitems-init");
                                       
                    foreach (var itemRow in itemRows)
                    {
                        IMediaItemReadOnly mediaItem = null;
                        // Rows whose media item the library did not return are skipped.
                        if ((dictionary.TryGetValue(itemRow.MediaItemId, out mediaItem)) 
                            && (lookUpTable.ContainsKey(itemRow.ItemId) == false))
                        {
                            var orderedItem = new OrderedMediaItem(itemRow.ItemId, itemRow.SortValue, mediaItem);
                            itemsToInsert.Add(orderedItem);
                            lookUpTable.Add(itemRow.ItemId, orderedItem);
                        }
                    }
                    perf.SafeTag("Iterate");

                    if (itemsToInsert.Count > 0)
                    {
                        using (var delayedEvents = this.asyncEventManager.NewProducer())
                        {
                            var changeId = Guid.NewGuid();
                            this.InsertItemsToList(itemsToInsert);
                            perf.SafeTag("InsertItemsToList");
                            this.OnChanged(delayedEvents, changeId, OrderedListChangedAction.Add,
                                            itemsToInsert.Cast<IOrderedMediaItem>());
                            perf.SafeTag("OnChanged");
                        }
                    }
                }
            }
            finally
            {
                perf.SafeExit();
            }
        }

        /// <summary>
        /// Finds the node after which a value belongs in an array sorted ascending by Order. Null
        /// means before the first item, the last node means after it, and otherwise the result is a
        /// node whose value does not exceed the search value and whose successor's value is not
        /// below it. For values 1, 2, 3, 4 and a search for 2.5, index 1 holds 2 and 2.5 ≤ 3, so
        /// the node holding 2 is returned. An empty array gives null.
        /// </summary>
        private static LinkedListNode<OrderedMediaItem> BinarySearch(OrderedMediaItem[] searchArray,
                                                                    double searchValue)
        {
            int min = 0;
            int max = searchArray.Count() - 1;

            while (min <= max)
            {
                int middle = (min + max) / 2;

                // At index 0 a smaller value has no predecessor, so this check keeps the middle -
                // 1 access below in range.
                if ((middle == 0) && (searchValue < searchArray[0].Order ))
                    return null;

                // At the last index a larger value has no successor, so this check keeps the
                // middle + 1 access below in range.
                if ((middle == (searchArray.Count() - 1)) && (searchValue > searchArray[middle].Order))
                    return searchArray[middle].OwnerItem;

                if (searchValue > searchArray[middle].Order)
                {
                    if (searchValue <= searchArray[middle + 1].Order)
                        return searchArray[middle].OwnerItem;

                    min = middle + 1;
                }
                else
                {
                    if (searchValue < searchArray[middle].Order)
                    {
                        if (searchValue >= searchArray[middle - 1].Order)
                            return searchArray[middle - 1].OwnerItem;

                        max = middle - 1;
                    }
                    else
                    {
                        return searchArray[middle].OwnerItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Treats two ordered items as equal when they wrap the same media item; RemoveDuplicates
        /// uses it to collapse the selection.
        /// </summary>
        private class CompareOrderedItems : IEqualityComparer<IOrderedMediaItem>
        {
            public bool Equals(IOrderedMediaItem x, IOrderedMediaItem y)
            {
                return x.Item.MediaItemId == y.Item.MediaItemId;
            }

            public int GetHashCode(IOrderedMediaItem obj)
            {
                return obj.Item.MediaItemId.GetHashCode();
            }
        }

        /// <summary>
        /// Result of CalcSortValue. Callers use SortValueStart + SortValueInc as the first value
        /// and add SortValueInc for each following item.
        /// </summary>
        private struct CalculatedSortValue
        {
            public double SortValueStart { get; private set; }
            public double SortValueInc { get; private set; }
            public bool PrecisionProblemDetected { get; private set; }

            public CalculatedSortValue(double sortValueStart, double sortValueInc, bool precisionProblemDetected) : this()
            {
                this.SortValueStart = sortValueStart;
                this.SortValueInc = sortValueInc;
                this.PrecisionProblemDetected = precisionProblemDetected;
            }
        }
    }
}
