/*
 * One log record: message, level, exception, time logged and source.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ILogEntry
    {
        string Message { get; }
        LogLevel LogEntryLevel { get; }
        Exception EntryException { get; }
        DateTime LoggedDate { get; }
        Source LogSource { get; }
    }
}
