namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How an application update is handled: the user's choice (NotifyOnly, DownloadAndNotify,
    /// DownloadAndInstall), what an available update needs (Download, InstallOnly, Both), and the
    /// modes the update manager is started in. The client and the update manager name some
    /// options differently; those names share one value, so each reads what the other sends.
    /// </summary>
    public enum ApplicationUpdateOption
    {
        DoNotCheckForUpdate,
        NotifyOnly,
        DownloadAndNotify,
        DownloadAndInstall,
        Download,
        InstallOnly,
        UpdateWithoutExceptions,
        Both = DownloadAndInstall,
        DownloadOnly = Download,
        ForceInstall = DownloadAndInstall
    }
}
