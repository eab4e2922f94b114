namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Indicates the type of termination request being made of a Site viewer</summary>
    public enum TerminateRequest
    {
        /// <summary>Indicates station viewer instance were to be switched.</summary>
        SwitchStation = 0,

        /// <summary>Indicates a global exit was requested.</summary>
        TerminateApplication = 1, 

        /// <summary>
        /// Explicit values keep the numeric meaning of each member stable if members are reordered.
        /// </summary>
        SignOut = 2
    }
}
