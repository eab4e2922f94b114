namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Where a log entry comes from.
    /// </summary>
    public enum Source
    {
        Client = 0,
        Local = Client,
        Server = 1
    }
}
