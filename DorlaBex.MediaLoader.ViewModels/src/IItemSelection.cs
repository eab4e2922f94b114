using System.Collections;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Any singular view of media items selected by the user.</summary>
    public interface IItemSelection
    {
        /// <summary>Gets the selected items associated with this singular view of media items selected by the user.</summary>
        /// <value>the selected items associated with this singular view of media items selected by the user.</value>
        IList SelectedItems { get; }

        /// <summary>Gets media items selected.</summary>
        /// <value>the selected media items associated with this singular view of media items selected by the user.</value>
        IEnumerable<IMediaItemReadOnly> SelectedMediaItems { get; }
    }
}
