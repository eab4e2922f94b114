using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Base for system filter categories - subclasses should implement the GetMediaItems method to return the filtered items
    /// </summary>
    internal abstract class SystemFilterCategory : ICategoryWithMediaItems, ICleanup
    {
        #region Fields
        private readonly IMediaItemLibrary _library;
        #endregion

        #region Contructors
        public SystemFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library)
        {
            _library = library;
            CategoryId = categoryId;
            Name = categoryName;
            CategoryType = CategoryType.SystemFilter;
            IsModifiable = false;

            // These subscriptions keep the category reachable from the library until Cleanup
            // removes them.
            _library.MediaItemSetChanged += MediaItemSetChanged;
            _library.MediaItemsUpdated += MediaItemsUpdated;
        }
        #endregion

        #region IMediaCategory Interface
        public Guid CategoryId { get; private set; }

        public CategoryType CategoryType { get; private set; }

        public bool IsModifiable { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Call this when discarding the category, otherwise it keeps raising Changed and stays in
        /// memory.
        /// </summary>
        public void Cleanup()
        {
            if (_library != null)
            {
                _library.MediaItemSetChanged -= this.MediaItemSetChanged;
                _library.MediaItemsUpdated -= this.MediaItemsUpdated;
            }
        }

        /// <summary>
        /// Returns the media items that meet the filter criteria
        /// </summary>
        public IEnumerable<IMediaItemReadOnly> MediaItems
        {
            get
            {
                // The filter is run again on every read and copied into a list, so callers get a
                // snapshot and never a live query.
                return GenerateMediaItems().ToList();
            }
        }

        /// <summary>
        /// Raised when anything changes in the result set or the underlying media items
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Subclasses implement this to return the media items
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<IMediaItemReadOnly> GenerateMediaItems();
        
        /// <summary>
        /// Gets the MediaItemLibrary object that is storing the data for this SystemFilterCategory>
        /// </summary>
        protected IMediaItemLibrary MediaItemLibrary
        {
            get { return _library; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Monitors the underlying library for changes - any change here should raise a Changed event
        /// </summary>
        private void MediaItemsUpdated(object sender, MediaItemsUpdatedEventArgs e)
        {
            // Any library change raises Changed, even when no item in this filter was touched;
            // subscribers should re-read MediaItems.
            RaiseChangedEvent();
        }

        private void MediaItemSetChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            RaiseChangedEvent();
        }

        private void RaiseChangedEvent()
        {
            // Copying to a local first stops a handler that unsubscribes on another thread from
            // causing a null call.
            var handlers = Changed;
            if (handlers != null)
            {
                handlers(this, new EventArgs());
            }
        }
        #endregion
    }
}
