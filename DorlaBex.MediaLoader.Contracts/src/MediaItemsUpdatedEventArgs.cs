using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Media items of the library whose details changed.
    /// </summary>
    public class MediaItemsUpdatedEventArgs : EventArgs
    {
        public MediaItemsUpdatedEventArgs(IEnumerable<IMediaItemReadOnly> updatedItems)
        {
            UpdatedItems = updatedItems;
        }

        public IEnumerable<IMediaItemReadOnly> UpdatedItems { get; private set; }
    }
}
