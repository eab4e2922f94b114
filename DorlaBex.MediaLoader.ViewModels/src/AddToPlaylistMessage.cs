/*
 * Carries a sequence of read-only media items to be added to a playlist; the constructor stores
 * the sequence as given.
 */
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class AddToPlaylistMessage
    {
        public IEnumerable<IMediaItemReadOnly> MediaItems { get; private set; }

        public AddToPlaylistMessage(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            MediaItems = mediaItems;
        }
    }
}
