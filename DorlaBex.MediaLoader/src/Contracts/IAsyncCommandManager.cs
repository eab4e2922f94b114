/*
 * Queue manager for commands that can be aborted and disposed, and that raises BusyChanged when
 * its busy state changes.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    internal interface IAsyncCommandManager : IAsyncWorkerQueueManager<ICommand>, IAbortable, IDisposable
    {
        event EventHandler<BusyChangedEventArgs> BusyChanged;
    }
}
