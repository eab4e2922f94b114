using System;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Wraps a media item of a category for the category's item list, with the owner's current
    /// search term.
    /// </summary>
    public sealed class CategoryMediaItemViewModel : ViewModelBase
    {
        private readonly IMediaItemReadOnly mediaItem;
        private readonly Func<string> searchTermFunction;

        public IMediaItemReadOnly WrappedItem { get { return mediaItem; } }

        /// <summary>
        /// Read through the owner's function on every call, so it follows the current search text.
        /// </summary>
        public string SearchTerm { get { return searchTermFunction(); } }

        public CategoryMediaItemViewModel(IMediaItemReadOnly item, Func<string> searchTermFunction)
        {
            this.mediaItem = item;
            this.searchTermFunction = searchTermFunction;
        }
    }
}
