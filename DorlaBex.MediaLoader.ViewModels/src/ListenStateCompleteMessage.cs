namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Message to tell the Listen state to finish</summary>
    public sealed class ListenStateCompleteMessage
    {
    }
}
