namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Severity of a log entry.
    /// </summary>
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        Information = Info,
        Warn = 2,
        Warning = Warn,
        Error = 3,
        Exception = Error,
        Fatal = 4
    }
}
