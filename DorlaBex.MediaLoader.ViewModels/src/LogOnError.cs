namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Enumerated various logon errors</summary>
    public enum LogOnError
    {
        /// <summary>The credentials were invalid.</summary>
        InvalidCredentials, 

        /// <summary>The connection failed.</summary>
        ConnectionFailed
    }
}
