namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The window messages that the application and its update manager send each other.
    /// </summary>
    public enum ApplicationMessage
    {
        TestMessage = 1,

        /// <summary>A second update manager passes its update option (in the parameter) to the running one.</summary>
        PostMessage,

        /// <summary>The update manager asks the application to close so that it can install.</summary>
        CloseApplication,

        /// <summary>The update manager asks the application for its process id.</summary>
        RequestProcessId,

        /// <summary>The application answers RequestProcessId with its process id in the parameter.</summary>
        RetrieveProcessId,

        /// <summary>The update manager has downloaded the update.</summary>
        DownloadComplete,

        UpdateManagerNotRunning,

        ForceInstall,

        /// <summary>The update option travels in the parameter.</summary>
        SetUpdateOptions,

        Cancel
    }
}
