using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Sent to open the item information editor on the given media items.
    /// </summary>
    public sealed class ItemInfoEditMessage
    {
        /// <summary>
        /// The ids of the items to edit, taken when the message is made.
        /// </summary>
        public IEnumerable<Guid> MediaItemIdCollection { get; private set; }

        public ItemInfoEditMessage(IMediaItemReadOnly mediaItem)
            : this(new[] { mediaItem })
        {
        }

        public ItemInfoEditMessage(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            MediaItemIdCollection = mediaItems.Select(x => x.MediaItemId).ToList();
        }
    }
}
