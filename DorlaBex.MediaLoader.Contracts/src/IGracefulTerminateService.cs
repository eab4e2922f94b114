namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Asked before shutdown so unfinished work can block it.
    /// </summary>
    public interface IGracefulTerminateService
    {
        /// <summary>Returns true if the client may shutdown, false otherwise.</summary>
        bool GracefulTerminate();
    }
}
