/*
 * Log store that raises events for single and batch additions, returns up to max entries through
 * RetrieveEntries, and holds a replaceable server log list.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ILogEntryManager
    {
        IServerLogEntryList ServerLogEntryList { get; set; }
        event EventHandler<LogEntryAddedEventArgs> LogEntryAdded;
        event EventHandler<LogEntriesAddedEventArgs> LogEntriesAdded;

        IEnumerable<ILogEntry> RetrieveEntries(int max);
    }
}
