using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A fixed category that does something with the media items handed to it.
    /// </summary>
    public interface IActionCategory : ICategoryReadOnly
    {
        void Process(IEnumerable<IMediaItemReadOnly> mediaItems);
    }
}
