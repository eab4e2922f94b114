/*
 * Queue manager for event items carrying EventArgs of type T, raising Changed and supporting abort
 * and disposal.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    #region Using Directives

    using System;

    #endregion

    internal interface IAsyncEventManager<T> : IAsyncWorkerQueueManager<EventQueueItem<T>>, IAbortable, IDisposable where T : EventArgs
    {
        event EventHandler<T> Changed;
    }
}
