using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Reads media file tags through the tag reader strategies added to it.
    /// </summary>
    public interface ITagReader
    {
        /// <summary>
        /// The file extensions of all strategies added.
        /// </summary>
        IEnumerable<FileExtInfo> SupportedFileExtensions { get; }

        void AddStrategies(IEnumerable<ITagReaderStrategy> strategies);
    }
}
