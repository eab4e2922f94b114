/*
 * Holds a playblock's name and an ordered list of line items behind one lock. RefreshFromInstance
 * updates the name and then the line items, each in its own helper block. The line items are
 * replaced only when the source sequence differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Read-only playblock with its line items in order. Refreshing copies the source's name and
    /// line items into this instance, so references held elsewhere stay valid.
    /// </summary>
    internal sealed class ClockwheelReadOnly : IClockwheelReadOnly, INotifyPropertyChanged
    {
        private readonly object _locker = new object();
        private string _name;
        private List<IClockwheelLineItemReadOnly> _lineItems;

        public ClockwheelReadOnly(Guid clockwheelId, string name, IEnumerable<IClockwheelLineItemReadOnly> lineItems)
        {
            ClockwheelId = clockwheelId;
            _name = name;
            // Copied, so later changes to the caller's sequence do not reach this instance.
            _lineItems = lineItems.ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid ClockwheelId { get; private set; }

        public string Name
        {
            get { lock (_locker) { return _name; } }
        }

        /// <summary>
        /// A copy, so callers can enumerate it while the playblock is refreshed.
        /// </summary>
        public IEnumerable<IClockwheelLineItemReadOnly> LineItems
        {
            get { lock (_locker) { return _lineItems.ToList(); } }
        }

        public void RefreshFromInstance(IClockwheelReadOnly sourceInstance)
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

            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => LineItems))
            {
                // The source is read before this instance's lock is taken, so the lock is not held
                // while calling into the other object.
                var sourceLineItems = sourceInstance.LineItems.ToList();
                lock (_locker)
                {
                    // Uses each item's default equality and checks count and order. The same items
                    // with two of them swapped count as a change and replace the list.
                    if (helper.CheckDirty(!_lineItems.SequenceEqual(sourceLineItems)))
                    {
                        // The fresh copy becomes the field; it is never exposed, because LineItems
                        // returns copies.
                        _lineItems = sourceLineItems;
                    }
                }
            }
        }
    }
}
