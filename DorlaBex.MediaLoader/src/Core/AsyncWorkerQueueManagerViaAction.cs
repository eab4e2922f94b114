/*
 * Binds the abstract worker queue to a delegate given at construction. The queue size,
 * producer-end delay and thread-pool flag go unchanged to the base class, and the ProcessWork
 * override hands each item it receives to that delegate.
 */
using System;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class AsyncWorkerQueueManagerViaAction<T> : AsyncWorkerQueueManager<T>
    {
        Action<T> processAction;
        
        public AsyncWorkerQueueManagerViaAction(Action<T> processAction,
                                                int maxWorkerQueueSize,
                                                TimeSpan delayProducerEnd,
                                                bool useThreadPool)
            : base(maxWorkerQueueSize, delayProducerEnd, useThreadPool)
        {
            this.processAction = processAction;
        }

        protected override void ProcessWork(T item)
        {
            processAction(item);
        }
    }
}
