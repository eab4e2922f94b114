namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Represents a force logout dialog message
    /// </summary>
    public sealed class ForceLogoutDialogMessage
    {
    }
}
