namespace DorlaBex.MediaLoader.ViewModels
{  
    /// <summary>
    /// Carries no data; the type alone signals that the wait for uploaded files has completed.
    /// </summary>
    public sealed class FileUploadWaitStateCompleteMessage
    {
    }
}
