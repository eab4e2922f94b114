namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Indicates that the Quickstart Wizard process should begin running</summary>
    public sealed class StartQuickStartWizardMessage
    {
    }
}
