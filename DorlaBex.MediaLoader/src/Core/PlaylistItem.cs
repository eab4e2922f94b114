using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// This class represents an ordered media item
    /// </summary>
    internal sealed class PlaylistItem : IOrderedMediaItem
    {
        #region Constructor(s)

        /// <summary>
        /// Order is a double, so an item can take a value between two neighbours without
        /// renumbering the rest; only Order can change after construction, and only from inside
        /// this assembly.
        /// </summary>
        internal PlaylistItem(Guid playlistItemId, double order, IMediaItemReadOnly item)
        {
            OrderedItemId = playlistItemId;
            Order = order;
            Item = item;
        }

        #endregion

        #region Interface IOrderedMediaItem Implementation

        /// <see cref="IOrderedMediaItem.OrderedItemId" select="summary" />
        public Guid OrderedItemId { get; private set; }

        /// <see cref="IOrderedMediaItem.Order" select="summary" />
        public double Order { get; internal set; }

        /// <see cref="IOrderedMediaItem.Item" select="summary" />
        public IMediaItemReadOnly Item { get; private set; }

        #endregion
    }
}
