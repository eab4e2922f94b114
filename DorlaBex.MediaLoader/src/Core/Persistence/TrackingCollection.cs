namespace DorlaBex.MediaLoader.Core.Persistence
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A list of entities that records what was added and removed since the last reset, so the
    /// unit of work can save the additions and delete the removals on commit.
    /// </summary>
    internal sealed class TrackingCollection<T> : ICollection<T>, ITrackingCollection where T : class
    {
        #region Fields

        private readonly List<T> _items;
        private readonly TrackingCollectionHelper<T> _tracking = new TrackingCollectionHelper<T>();

        #endregion

        #region Constructors

        /// <summary>
        /// The initial entities are the loaded state and are not reported as added.
        /// </summary>
        public TrackingCollection(IEnumerable<T> initialEntities)
        {
            _items = new List<T>(initialEntities);
        }

        #endregion

        #region ITrackingCollection Members

        public IEnumerable<object> AddedItems
        {
            get { return _tracking.AddedItems; }
        }

        public IEnumerable<object> RemovedItems
        {
            get { return _tracking.RemovedItems; }
        }

        public void ResetTracking()
        {
            _tracking.ResetTracking();
        }

        #endregion

        #region ICollection<T> Members

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            _items.Add(item);
            _tracking.AddItem(item);
        }

        /// <summary>
        /// Only an item that was in the list is recorded as removed.
        /// </summary>
        public bool Remove(T item)
        {
            bool removed = _items.Remove(item);
            if (removed)
            {
                _tracking.RemoveItem(item);
            }
            return removed;
        }

        public void Clear()
        {
            foreach (T item in _items)
            {
                _tracking.RemoveItem(item);
            }
            _items.Clear();
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
