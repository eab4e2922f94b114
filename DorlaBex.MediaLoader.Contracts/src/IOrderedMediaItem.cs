/*
 * Read-only media item paired with an identifier and a double order value.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IOrderedMediaItem
    {
        Guid OrderedItemId { get; }
        double Order { get; }
        IMediaItemReadOnly Item { get; }
    }
}
