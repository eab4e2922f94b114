/*
 * Keeps an in-memory list of clockwheel line items that several threads can share. Create builds
 * an item from a category, a selection logic type and a separation rule, stores it and returns it.
 * Remove and CanRemove work on the same list, and every access takes one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    class ClockwheelLineItemManager : IClockwheelLineItemManager
    {
        /// <summary>
        /// Guards every read and write of _clockwheelLineItems.
        /// </summary>
        private object _locker;

        private IList<IClockwheelLineItem> _clockwheelLineItems;

        public ClockwheelLineItemManager()
        { 
            _locker = new object(); 
            _clockwheelLineItems = new List<IClockwheelLineItem>();
        }



        #region IClockwheelLineItemManager Members

        public IEnumerable<IClockwheelLineItem> ClockwheelLineItems
        {
            // Returns a copy made under the lock, so callers can enumerate it while other threads
            // add or remove items.
            get { lock (_locker) { return _clockwheelLineItems.ToList(); } }
        }

        /// <summary>
        /// Each call creates a new instance, so Create never adds the same object twice.
        /// </summary>
        public IClockwheelLineItem Create(ICategoryReadOnly category, SelectionLogicType selectionLogicType, ISeparationRule separationRule)
        {
            IClockwheelLineItem lineItem = new ClockwheelLineItem()
            {
                Category = category,
                SelectionLogicType = selectionLogicType,
                SeparationRule = separationRule
            };

            lock (_locker)
            {
                _clockwheelLineItems.Add(lineItem);
            }
            return lineItem;
        }

        public void Remove(IClockwheelLineItem clockwheelLineItem)
        {
            lock (_locker)
            {
                // List.Remove takes out only the first match and does nothing if the item is
                // absent.
                _clockwheelLineItems.Remove(clockwheelLineItem);
            }
        }

        public bool CanRemove(IClockwheelLineItem clockwheelLineItem)
        {
            bool result = false;
            lock (_locker)
            {
                // True only if the item is in the list at this moment; another thread may remove
                // it once the lock is released.
                result = _clockwheelLineItems.Contains(clockwheelLineItem);
            }
            return result;
        }
        #endregion
    }
}
