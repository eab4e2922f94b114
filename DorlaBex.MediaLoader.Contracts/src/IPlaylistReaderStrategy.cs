/*
 * Reader for one playlist format, keyed by file extension; CanRead tests a location, and
 * ReadPlaylist turns it into media locations.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IPlaylistReaderStrategy
    {
        string SupportedFileExtension { get; }

        bool CanRead(MediaLocationInfo playlistLocation);

        IEnumerable<MediaLocationInfo> ReadPlaylist(MediaLocationInfo playlistLocation);
    }
}
