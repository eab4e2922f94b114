namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// The steps of the quick start wizard as its breadcrumb shows them; None when the wizard is
    /// not on a step.
    /// </summary>
    public enum StateDescription
    {
        None,
        State1,
        State2,
        State3,
        State4,
        State5,
        FileUpload = State1
    }
}
