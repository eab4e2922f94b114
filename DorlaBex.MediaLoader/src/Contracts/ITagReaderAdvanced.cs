namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The reading side of the tag reader, used by the library when it adds media files.
    /// </summary>
    internal interface ITagReaderAdvanced : ITagReader
    {
        /// <summary>
        /// Fills the media item info from the location's tags through the first strategy that
        /// handles the location; false when none does.
        /// </summary>
        bool Read(MediaLocationInfo mediaLocation, IMediaItemInfo mediaItemInfo);
    }
}
