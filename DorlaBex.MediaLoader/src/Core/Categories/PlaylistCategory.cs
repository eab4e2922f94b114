/*
 * Keeps a named, ordered playlist on top of the ordered-list base, which holds the in-memory
 * linked list and a table bound to this category's id. The name is guarded by its own lock and
 * follows the source row on refresh. SortBy and Reverse both hand an ordering function to Reorder.
 * Under the list lock, Reorder rebuilds the linked list and renumbers it from 1. It then writes
 * the new sort values and raises a single Shuffle change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NHibernate;
using MediaLoader.Model;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.DataAccess;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// A user playlist: an ordered list of media items kept in the playlist item table under this
    /// category's id. Sorting and reversing renumber the whole list.
    /// </summary>
    internal sealed class PlaylistCategory : OrderedMediaItemList<PlaylistCategoryItemRow>, IPlaylistCategory,
        INotifyPropertyChanged, IRefreshFromInstanceCapable<ICategoryReadOnly>
    {
        /// <summary>
        /// Guards only _name; the item list is guarded by the base's ListSyncRoot.
        /// </summary>
        private readonly object _locker = new object();
        private string _name;

        public PlaylistCategory(Guid categoryId, string categoryName, bool isModifiable, IMediaItemLibrary library,
                                IAsyncCommandManager asyncCommandManager, ISessionFactory sessionFactory,
                                MessagePublisher messagePublisher, ISyncRequest syncRequest)
            : base(library,
                   asyncCommandManager,
                   messagePublisher,
                   new PlaylistCategoryItemTable(categoryId, asyncCommandManager, sessionFactory, syncRequest))
        {
            CategoryId = categoryId;
            _name = categoryName;
            IsModifiable = isModifiable;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid CategoryId { get; private set; }

        public CategoryType CategoryType
        {
            get { return CategoryType.Playlist; }
        }

        public string Name
        {
            get
            {
                lock (_locker)
                {
                    return _name;
                }
            }
        }

        public bool IsModifiable { get; private set; }

        public IEnumerable<IOrderedMediaItem> Items
        {
            get { return RetrieveItems(); }
        }

        /// <summary>
        /// Orders the playlist by the field, ascending; text compares without regard to case, and
        /// items with equal values keep their order.
        /// </summary>
        public void SortBy(SortField sortField)
        {
            // OrderBy keeps equal items in their old order. A null text field counts as empty and
            // sorts first: titles "b", null, "A" become null, "A", "b". A null Duration counts as
            // zero.
            Reorder(nodes =>
            {
                switch (sortField)
                {
                    case SortField.Title:
                        return nodes.OrderBy(x => x.Value.Item.Title ?? string.Empty, StringComparer.CurrentCultureIgnoreCase);
                    case SortField.Artist:
                        return nodes.OrderBy(x => x.Value.Item.Artist ?? string.Empty, StringComparer.CurrentCultureIgnoreCase);
                    case SortField.Album:
                        return nodes.OrderBy(x => x.Value.Item.Album ?? string.Empty, StringComparer.CurrentCultureIgnoreCase);
                    case SortField.Duration:
                        return nodes.OrderBy(x => x.Value.Item.Duration ?? TimeSpan.Zero);
                }
                // The switch runs when Reorder calls the function, which happens before the list
                // is cleared. An unknown field therefore throws and leaves the list untouched.
                throw new ArgumentOutOfRangeException("sortField");
            });
        }

        public void Reverse()
        {
            // Enumerable.Reverse is lazy here; Reorder forces it with ToList before clearing the
            // list.
            Reorder(nodes => nodes.Reverse());
        }

        /// <summary>
        /// The comparison and assignment happen under the lock, and the helper is disposed only
        /// after the lock is released.
        /// </summary>
        public void RefreshFromInstance(ICategoryReadOnly sourceInstance)
        {
            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => Name))
            {
                lock (_locker)
                {
                    if (helper.CheckDirty(_name != sourceInstance.Name))
                    {
                        _name = sourceInstance.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the nodes in the new order and numbers them 1, 2, 3 and so on, writes every row and
        /// raises one Shuffle event, like a shuffle does.
        /// </summary>
        private void Reorder(Func<IEnumerable<LinkedListNode<OrderedMediaItem>>, IEnumerable<LinkedListNode<OrderedMediaItem>>> order)
        {
            // OnChanged gets this producer. The producer is disposed after the list lock below has
            // been released.
            using (var delayedEvents = this.AsyncEventManager.NewProducer())
            {
                lock (this.ListSyncRoot)
                {
                    // The first ToList copies the nodes, and the second one runs the lazy
                    // ordering. Both must finish before Clear, or the ordering would read from a
                    // list that is already empty.
                    var nodes = order(this.InMemoryList.Nodes().ToList()).ToList();
                    // Clear detaches the existing nodes, so the same node objects can be added
                    // again with AddLast. AddLast throws for a node that still belongs to a list.
                    this.InMemoryList.Clear();

                    // The old order values are discarded: three nodes become 1, 2 and 3, whatever
                    // they held before.
                    var sortValue = 1;
                    foreach (var node in nodes)
                    {
                        node.Value.Order = sortValue++;
                        this.InMemoryList.AddLast(node);
                    }

                    // The items in their new order, passed both to the table and to the change
                    // event.
                    var sourceItems = this.InMemoryList.Cast<IOrderedMediaItem>().ToList();
                    this.Table.UpdateSortValue(sourceItems);
                    this.OnChanged(delayedEvents, Guid.NewGuid(), OrderedListChangedAction.Shuffle, sourceItems);
                }
            }
        }
    }
}
