/*
 * A queue manager hands out producers; each producer enqueues items of type T and can be closed or
 * disposed on its own.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    public interface IAsyncWorkerQueueManager<T> : IAbortable, IDisposable
    {
        IAsyncWorkerQueueProducer<T> NewProducer();
    }

    public interface IAsyncWorkerQueueProducer<T> : IDisposable
    {
        void Enqueue(T item);

        void Close();
    }
}
