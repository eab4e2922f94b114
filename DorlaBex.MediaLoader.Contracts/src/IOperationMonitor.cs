/*
 * Groups a running operation's description, abort handle and observable progress.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IOperationMonitor
    {
        string Description { get; }
        IAbortable Abortable { get; }
        INotifiableProgress Progress { get; }
    }
}
