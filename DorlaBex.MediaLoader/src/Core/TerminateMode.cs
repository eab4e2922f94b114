namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Published when the station session ends, telling background work such as the database
    /// synchronizer to stop; the value says why it ends.
    /// </summary>
    public enum TerminateMode
    {
        SignOut,
        Shutdown
    }
}
