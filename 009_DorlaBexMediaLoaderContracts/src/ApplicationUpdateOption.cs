namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How an application update is handled: the user's choice (NotifyOnly, DownloadAndNotify,
    /// DownloadAndInstall), what an available update needs (Download, InstallOnly, Both), and the
    /// modes the update manager is started in.
    /// </summary>
    public enum ApplicationUpdateOption
    {
        DoNotCheckForUpdate,
        NotifyOnly,
        DownloadAndNotify,
        DownloadAndInstall,
        Download,
        InstallOnly,
        Both,
        DownloadOnly,
        ForceInstall,
        UpdateWithoutExceptions
    }
}
