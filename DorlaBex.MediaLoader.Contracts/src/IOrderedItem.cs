/*
 * Editable media item paired with an identifier and a double order value.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IOrderedItem
    {
        Guid OrderedItemId { get; }
        double Order { get; }
        IMediaItem Item { get; }
    }
}
