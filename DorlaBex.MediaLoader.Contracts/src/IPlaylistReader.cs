using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Reads playlist files through one strategy per file extension.
    /// </summary>
    public interface IPlaylistReader
    {
        IEnumerable<string> SupportedFileExtensions { get; }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">There is no strategy for the given playlist file type.</exception>
        IEnumerable<MediaLocationInfo> ReadPlaylist(MediaLocationInfo playlistLocation);
        /// <summary>
        /// Register strategies here before reading, or a file type has no reader.
        /// </summary>
        void AddPlaylistStrategies(IEnumerable<IPlaylistReaderStrategy> strategies);
    }
}
