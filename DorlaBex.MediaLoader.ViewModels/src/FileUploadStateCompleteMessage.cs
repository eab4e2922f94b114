namespace DorlaBex.MediaLoader.ViewModels
{  
    /// <summary>
    /// Carries no data; the type alone signals that the upload state has completed.
    /// </summary>
    public sealed class FileUploadStateCompleteMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadStateCompleteMessage" /> class.
        /// </summary>
        public FileUploadStateCompleteMessage()
        { }
    }
}
