using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Reads the tags of the media files of the extensions it supports.
    /// </summary>
    public interface ITagReaderStrategy
    {
        IEnumerable<FileExtInfo> SupportedFileExtensions { get; }

        bool CanHandle(MediaLocationInfo mediaLocation);

        /// <summary>
        /// Fills the media item info from the file's tags; false if the location cannot be handled.
        /// </summary>
        bool Read(MediaLocationInfo mediaLocation, IMediaItemInfo mediaItemInfo);
    }
}
