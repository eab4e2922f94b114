/*
 * Wraps an ordered queue item for display, keeping a snapshot of its Order in cachedSortValue. The
 * snapshot is taken in the constructor and replaced only when RefreshCachedSortValue is called.
 * SearchTerm is pulled from the supplied delegate on every read, and EtaDate can be set only
 * inside this assembly.
 */
using System;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class QueueItemViewModel : ViewModelBase
    {
        // Fields
        double cachedSortValue;
        readonly IOrderedMediaItem queueItem;
        readonly Func<string> searchTermFunction;
        DateTime etaDate;

        /// <summary>
        /// Does not follow later changes to WrappedItem.Order until RefreshCachedSortValue is
        /// called again.
        /// </summary>
        public double CachedSortValue { get { return cachedSortValue; } }

        public Guid QueueGuid { get { return queueItem.OrderedItemId; } }

        public DateTime EtaDate
        {
            get { return etaDate; }
            internal set
            {
                if (etaDate != value)
                {
                    etaDate = value;
                    RaisePropertyChanged("EtaDate");
                }
            }
        }

        public IOrderedMediaItem WrappedItem { get { return this.queueItem; } }

        /// <summary>
        /// Calls the delegate on each read, so it always returns the delegate's current value
        /// rather than a stored one.
        /// </summary>
        public string SearchTerm { get { return searchTermFunction.Invoke(); } }

        bool selected;

        public bool Selected
        {
            get { return this.selected; }
            set
            {
                selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public QueueItemViewModel(IOrderedMediaItem item, Func<string> searchTermFunction)
        {
            this.queueItem = item;
            this.searchTermFunction = searchTermFunction;
            // Called here so CachedSortValue holds the item's order as soon as the object exists;
            // this reads item.Order, so item must not be null.
            RefreshCachedSortValue();
        }

        public void RefreshCachedSortValue()
        {
            cachedSortValue = this.WrappedItem.Order;
        }

        public override string ToString()
        {
            if (!this.Selected)
                return "Item Not Selected";
            return "Item Selected";
        }

    }
}
