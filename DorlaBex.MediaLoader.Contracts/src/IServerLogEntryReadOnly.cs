using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A log entry the server wrote for the station.
    /// </summary>
    public interface IServerLogEntryReadOnly : ILogEntry
    {
        Guid ServerLogEntryId { get; }
    }
}
