namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    /// <summary>
    /// The media type design view model.
    /// </summary>
    public class MediaTypeDesignViewModel
    {
        /// <summary>
        /// Gets or sets TypeName.
        /// </summary>
        public string TypeName { get; set; }
    }
}
