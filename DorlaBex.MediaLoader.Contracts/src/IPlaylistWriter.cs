using System.Collections.Generic;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Writes playlist files through one strategy per file extension.
    /// </summary>
    public interface IPlaylistWriter
    {
        IEnumerable<string> SupportedFileExtensions { get; }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">There is no strategy for the given playlist file type.</exception>
        void WritePlaylist(FileInfo playlistFile, IEnumerable<IMediaItemReadOnly> mediaItems);
        /// <summary>
        /// Register strategies here before writing, or a file type has no writer.
        /// </summary>
        void AddPlaylistStrategies(IEnumerable<IPlaylistWriterStrategy> strategies);
    }
}
