/*
 * Records which items were added and removed since the last reset, for code that reads them
 * through ITrackingCollection as plain objects. Each call moves an item into one set and out of
 * the other, so an item sits in at most one set and its latest call wins. The HashSets use T's
 * equality, so repeated calls for the same item keep a single entry.
 */
namespace DorlaBex.MediaLoader.Core.Persistence
{
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class TrackingCollectionHelper<T> : ITrackingCollection where T : class
    {
        #region Fields

        private readonly HashSet<T> _addedItems = new HashSet<T>();
        private readonly HashSet<T> _removedItems = new HashSet<T>();

        #endregion

        #region ITrackingCollection Members

        public IEnumerable<object> AddedItems
        {
            get { return _addedItems.Cast<object>(); }
        }

        public IEnumerable<object> RemovedItems
        {
            get { return _removedItems.Cast<object>(); }
        }

        #endregion

        #region Public Methods

        public void AddItem(T item)
        {
            _removedItems.Remove(item);
            _addedItems.Add(item);
        }

        public void RemoveItem(T item)
        {
            _addedItems.Remove(item);
            _removedItems.Add(item);
        }

        public void ResetTracking()
        {
            _addedItems.Clear();
            _removedItems.Clear();
        }

        #endregion
    }
}
