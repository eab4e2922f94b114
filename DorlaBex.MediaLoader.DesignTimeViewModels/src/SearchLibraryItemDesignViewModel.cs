namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using DorlaBex.MediaLoader.Contracts;
    /// <summary>
    /// The search library item design view model.
    /// </summary>
    public class SearchLibraryItemDesignViewModel
    {
        /// <summary>
        /// Gets or sets Index.
        /// </summary>
        public string Index { get; set; }
        /// <summary>
        /// Gets or sets WrappedItem.
        /// </summary>
        public IMediaItem WrappedItem { get; set; }
    }

}
