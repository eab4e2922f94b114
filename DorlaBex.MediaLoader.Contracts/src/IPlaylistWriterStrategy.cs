/*
 * Writer for one playlist format, keyed by file extension, that writes the given items to a file.
 */
using System.Collections.Generic;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IPlaylistWriterStrategy
    {
        string SupportedFileExtension { get; }

        void WritePlaylist(FileInfo playlistFile, IEnumerable<IMediaItemReadOnly> mediaItems);
    }
}
