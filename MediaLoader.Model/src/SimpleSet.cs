using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    /// <summary>
    /// A thin wrapper that delegates straight to the given collection. Duplicate handling and null
    /// acceptance follow that collection.
    /// </summary>
    internal class SimpleSet<TType> : ISimpleSet<TType> 
    {
        private readonly ICollection<TType> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSet{TType}"/> class.
        /// </summary>
        /// <param name="items">The items that will back this instance.</param>
        public SimpleSet(ICollection<TType> items)
        {
            // The collection is shared, not copied. Outside changes show up here and the reverse.
            _items = items;
        }

        /// <summary>
        /// Gets items.
        /// </summary>
        public IEnumerable<TType> Items
        {
            get
            {
                // The backing collection is returned as is, so callers can cast it and change it.
                return _items;
            }
        }

        public void Add(TType item)
        {
            _items.Add(item);
        }

        public bool Remove(TType item)
        {
            // Returns false when the item was not present.
            return _items.Remove(item);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
