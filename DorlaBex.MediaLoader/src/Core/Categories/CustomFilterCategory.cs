/*
 * Keeps a lazily built, cached list of media items for a custom filter category and drops that
 * cache whenever the library reports a changed item set or updated items. The constructor
 * subscribes to both library events. Each handler clears the cache through Reset and then raises
 * Changed, and the next read of MediaItems rebuilds the list from GenerateMediaItems. Cleanup
 * detaches the handlers from the library again.
 */
using System;
using System.Collections.Generic;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;
using System.Linq;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class CustomFilterCategory :
        CategoryModifiableBase, ICustomFilterCategory
    {
        readonly IMediaItemLibrary _library;

        public CustomFilterCategory(
            Guid categoryId,
            string categoryName,
            bool isModifiable,
            IMediaItemLibrary library)
            : base(
                categoryId,
                CategoryType.CustomFilter,
                categoryName,
                isModifiable)
        {
            _library = library;
            // The library holds these handlers, so it keeps this category reachable until Cleanup
            // detaches them.
            _library.MediaItemSetChanged += MediaItemSetChanged;
            _library.MediaItemsUpdated += MediaItemsUpdated;
        }

        IEnumerable<IMediaItemReadOnly> _mediaItems;
        public IEnumerable<IMediaItemReadOnly> MediaItems
        {

            get
            {
                // The cache is read under the lock but built outside it, so two concurrent readers
                // can both generate a list, and the last one stored wins.
                IEnumerable<IMediaItemReadOnly> local = null;
                lock (_locker)
                {
                    local = _mediaItems;
                }
                if (local == null)
                {
                    // ToList takes a snapshot, so later enumerations do not query the library
                    // again until the cache is reset.
                    local = GenerateMediaItems().ToList();
                    lock (_locker)
                    {
                        _mediaItems = local;
                    }
                }
                return local;
            }
        }

        public event EventHandler Changed;

        public void Cleanup()
        {
            if (_library != null)
            {
                _library.MediaItemSetChanged -= MediaItemSetChanged;
                _library.MediaItemsUpdated -= MediaItemsUpdated;
            }
        }

        void MediaItemsUpdated(
            object sender,
            MediaItemsUpdatedEventArgs e)
        {
            Reset();
            RaiseChangedEvent();
        }

        void MediaItemSetChanged(
            object sender,
            SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            Reset();
            RaiseChangedEvent();
        }

        void RaiseChangedEvent()
        {
            // Copying the delegate first means an unsubscribe on another thread cannot leave a
            // null between the check and the call.
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        protected virtual IEnumerable<IMediaItemReadOnly> GenerateMediaItems()
        {
            return _library.RetrieveAll();
        }

        protected void Reset()
        {
            using (NotifyPropertyChangedHelper help = this
                .CreatePropertyChangedHelper(PropertyChangedHandler, 
                    () => this.MediaItems))
            {
                lock (_locker)
                {
                    // Only a cached list counts as dirty, so resetting an already empty cache
                    // reports nothing changed to the helper.
                    if (help.CheckDirty(_mediaItems!=null))
                    {
                        _mediaItems = null;
                    }
                }
            }
        }
    }
}
