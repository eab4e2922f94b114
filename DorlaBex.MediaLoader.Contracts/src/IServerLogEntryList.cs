/*
 * Gives the station's server log entries, either all or up to a maximum count, with a Changed
 * event for changes to the set.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The station's server log entries.
    /// </summary>
    public interface IServerLogEntryList
    {
        event EventHandler<SetChangedEventArgs<IServerLogEntryReadOnly>> Changed;

        IEnumerable<IServerLogEntryReadOnly> RetrieveAll();

        IEnumerable<IServerLogEntryReadOnly> RetrieveItems(int maximum);
    }
}
