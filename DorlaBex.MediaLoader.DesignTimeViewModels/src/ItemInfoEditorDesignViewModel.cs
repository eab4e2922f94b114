/*
 * Fills an item editor with generated media items and selects the first one; SelectedItem stays
 * null when the generator yields no items.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using ViewModels;

    public class ItemInfoEditorDesignViewModel
    {
        public IEnumerable<IMediaItem> MediaItems { get; private set; }
        public IMediaItem SelectedItem { get; set; }

        public ItemInfoEditorDesignViewModel()
        {
            var mediaItems = DesignTimeItemsGenerator.GenerateMediaItems();
            MediaItems = mediaItems;
            SelectedItem = mediaItems.FirstOrDefault();
        }
    }
}
