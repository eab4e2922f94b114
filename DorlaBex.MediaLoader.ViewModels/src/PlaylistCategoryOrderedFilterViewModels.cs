/*
 * Defines event data that bundles a change id, an ordered-list selection action and the affected
 * items, and a view model that wraps one ordered media item. The wrapper copies the item's Order
 * into CachedSortValue when it is built and updates it only when RefreshCachedSortValue is called.
 * A sort on the cached value therefore stays stable until that call. The search term is not stored
 * but read through the supplied function each time it is asked for.
 */
using System;
using System.Collections.Generic;

using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace DorlaBex.MediaLoader.ViewModels
{
    // control messages
    public sealed class BufferedObservableCollectionSelectionChangedEventArgs<T> : EventArgs
    {
        internal Guid ChangeId { get; private set; }
        internal OrderedListSelectionAction Action { get; private set; }
        internal IEnumerable<T> Items { get; private set; }
        internal BufferedObservableCollectionSelectionChangedEventArgs(Guid changeId, OrderedListSelectionAction action, IEnumerable<T> items)
        {
            this.ChangeId = changeId;
            this.Action = action;
            this.Items = items;
        }
    }

    // item types
    public sealed class PlaylistCategoryItemViewModel : ViewModelBase
    {
        private double cachedSortValue;
        public double CachedSortValue
        {
            get
            {
                return cachedSortValue;
            }
        }

        private Contracts.IOrderedMediaItem playlistCategoryItem;
        public Contracts.IOrderedMediaItem WrappedItem
        {
            get
            {
                return playlistCategoryItem;
            }
        }

        private Func<String> searchTermFunction;
        public string SearchTerm
        {
            get
            {
                return searchTermFunction();
            }
        }

        public PlaylistCategoryItemViewModel(Contracts.IOrderedMediaItem item, Func<string> searchTermFunction)
        {
            this.playlistCategoryItem = item;
            this.searchTermFunction = searchTermFunction;
            RefreshCachedSortValue();
        }

        public void RefreshCachedSortValue()
        {
            // Call this after the wrapped item's Order changes; for example, an Order of 3 becomes
            // 3.0 here and stays so until the next call.
            this.cachedSortValue = this.WrappedItem.Order;
        }

        public override string ToString()
        {
            return "Playlist Item";
        }
    }
}
