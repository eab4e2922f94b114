/*
 * Runs a background consumer that drains a bounded BlockingCollection, calling the subclass's
 * ProcessWork for each item. Callers get producers through NewProducer, which counts them and
 * hands each the current queue. When the last producer closes, a one-shot timer waits
 * delayProducerEnd; if the count is still zero, it then marks the queue complete so its worker
 * ends. The next producer request after that builds a fresh queue and worker, and the new worker
 * first waits for the previous one to finish. The producer count, queue, timer and worker handles
 * are shared and guarded by locker.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	internal abstract class AsyncWorkerQueueManager<T> : IAsyncWorkerQueueManager<T>
    {
		/// <summary>
		/// Default wait, in seconds, between the last producer closing and the queue being
		/// completed.
		/// </summary>
		private const int DEF_DELAY_PRODUCER_END = 15;  // Seconds
		/// <summary>
		/// Delays up to this many seconds run the worker on the thread pool; longer ones get a
		/// dedicated thread.
		/// </summary>
		private const int USEPOOL_DELAY_MAX = 5;        // Seconds

		private int						maxWorkerQueueSize;
        private BlockingCollection<T>	workerQueue;
        /// <summary>
        /// Handle of the latest pool worker; the next worker receives it so it can wait for this
        /// one to end (workThread plays the same role in dedicated-thread mode).
        /// </summary>
        private IAsyncResult			workThreadHandle;
        private Thread					workThread;
		/// <summary>
		/// Number of producers handed out and not yet closed; changed only under locker.
		/// </summary>
		private int						producerCount;
        private bool					useThreadPool;
		private TimeSpan				delayProducerEnd;
		/// <summary>
		/// One-shot timer that delays queue completion; non-null only while such a delay is
		/// pending.
		/// </summary>
		private Timer					threadedTimer;

        protected EventHandler<EventArgs>	WorkerCompleted;

        protected abstract void ProcessWork(T item);


        #region Construction

        /// <summary>
        /// Int32.MaxValue as capacity makes the queue effectively unbounded, with the default
        /// 15-second delay.
        /// </summary>
        public AsyncWorkerQueueManager() : this(Int32.MaxValue)
		{
		}

		public AsyncWorkerQueueManager(int maxWorkerQueueSize)
			: this(maxWorkerQueueSize, TimeSpan.FromSeconds(DEF_DELAY_PRODUCER_END))
		{
		}

		/// <summary>
		/// Picks the worker mode from the delay: the default 15 s exceeds 5 and gets a dedicated
		/// thread, while 3 s would use the thread pool.
		/// </summary>
		public AsyncWorkerQueueManager(int maxWorkerQueueSize, TimeSpan delayProducerEnd)
			: this(maxWorkerQueueSize, delayProducerEnd, delayProducerEnd.TotalSeconds <= USEPOOL_DELAY_MAX)
		{
		}

		public AsyncWorkerQueueManager(int maxWorkerQueueSize, TimeSpan delayProducerEnd, bool useThreadPool)
		{
			this.maxWorkerQueueSize = maxWorkerQueueSize;
			this.delayProducerEnd = delayProducerEnd;
            this.useThreadPool = useThreadPool;
		}

		#endregion

		#region IAbortable

		private readonly System.Threading.CancellationTokenSource tokenSource = new System.Threading.CancellationTokenSource();
		private readonly object locker = new object();

		public AbortMethod AbortMethod
		{
			get
			{
				var method = AbortMethod.None;
				// A token from a CancellationTokenSource can always be canceled, so this reports
				// Cancel.
				if (tokenSource.Token.CanBeCanceled)
				{
					method = AbortMethod.Cancel;
				}
				return method;
			}
		}

		public TimeSpan GracePeriod
		{
			get { return TimeSpan.Zero; }
		}

		public void Abort()
		{
			// Cancels the shared token, so the current worker and any later one stop consuming and
			// end through their OperationCanceledException handler.
			tokenSource.Cancel();
		}
		#endregion

		#region IAsyncWorkerQueueManager

		public IAsyncWorkerQueueProducer<T> NewProducer()
		{
			// The count rises before the queue is fetched, so a pending timer that fires in
			// between sees a live producer and leaves the queue open.
			lock(locker)
			{
				++producerCount;
			}

			// The producer is bound to whichever queue is active now and keeps adding to it even
			// if a later queue replaces it.
			return new AsyncWorkerQueueProducer<T>(ActiveCommandQueue, SignalProducerCompleted);
		}

		#region IDisposable

		protected virtual void Dispose(bool disposing)
		{
			// Only the timer is released; the queue and worker are left as they are.
			if (disposing && threadedTimer != null)
			{
				threadedTimer.Dispose();
				threadedTimer = null;
            }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#endregion

		#region Private methods

		private BlockingCollection<T> ActiveCommandQueue
		{
			get
			{
				BlockingCollection<T> result;

				lock (locker)
				{
					// A completed queue cannot take new items, so a new queue and worker replace
					// it.
					if (workerQueue == null || workerQueue.IsAddingCompleted)
					{
						workerQueue = new BlockingCollection<T>(maxWorkerQueueSize);

						if (useThreadPool)
						{
                            // The new worker gets the previous handle and waits on it before
                            // consuming, so successive queues are processed in order and never by
                            // two workers at once.
                            var worker = new ThreadWorker(ProcessWork, workerQueue, tokenSource.Token, workThreadHandle);
                            workThreadHandle = new Action(worker.WorkerMethod).BeginInvoke(null, null);
						}
						else
						{
                            var worker = new ThreadWorker(ProcessWork, workerQueue, tokenSource.Token, workThread);
                            workThread = new Thread(worker.WorkerMethod) { Name = "IAsyncWorkerQueueManager->" + typeof(T).Name };
							// A background thread does not keep the process alive at exit.
							workThread.IsBackground = true;
							workThread.Start();
						}
					}
					result = workerQueue;
				}

				return result;
			}
		}

		private void SignalProducerCompleted()
		{
			lock (locker)
			{
				--producerCount;

				// Last producer gone: either start the delay, or complete the queue at once when
				// the delay is zero or negative.
				if (producerCount == 0 && workerQueue != null)
				{
					// Add small delay, in case there are transient producers that emit and then complete
					// quickly in our realtime work thread loop, this will ensure that those transients
                    // can slip in their items before we dequeue and complete our elements
                    int delay = (int)delayProducerEnd.TotalMilliseconds;
                    if (delay > 0)
					{
						// A pending timer is kept, so the delay counts from the first time the
						// count reached zero rather than the latest.
						if (threadedTimer == null)
						{
							// A period of -1 makes the timer fire once, after delay milliseconds.
							threadedTimer = new Timer(TimerEventHandler, this, delay, -1);
						}
					}
					else
					{
						CheckSignalWorkerQueue();
					}
				}
			}
		}

		private void TimerEventHandler(object state)
		{
			lock (locker)
			{
				// Kill the timer
				if (threadedTimer != null)
				{
					threadedTimer.Dispose();
					threadedTimer = null;
				}

			   // Rechecks the count, because a producer created during the delay must keep the
			   // queue open.
			   CheckSignalWorkerQueue();
			}
		}

		private void CheckSignalWorkerQueue()
		{
			// Both callers hold locker when they call this.
			if (producerCount == 0 && workerQueue != null)
			{
				workerQueue.CompleteAdding();
			}
		}
		#endregion

		#region Protected

		protected bool CheckIsBusy()
		{
			// Counts only items still queued; an item being processed has already left the
			// collection.
			return workerQueue != null && workerQueue.Count > 0;
        }

        #endregion

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Sealed classes

        /// <summary>
        /// Adds items to one queue and reports its end to the manager exactly once.
        /// </summary>
        private sealed class AsyncWorkerQueueProducer<X> : IAsyncWorkerQueueProducer<X>
        {
            private BlockingCollection<X> workerQueue;
            private Action signalEndCallback;
            private bool isDisposed;

            internal AsyncWorkerQueueProducer(BlockingCollection<X> workerQueue, Action signalEndCallback)
            {
                this.workerQueue = workerQueue;
                this.signalEndCallback = signalEndCallback;
            }

            public void Enqueue(X item)
            {
                // Blocks while the queue is full and throws if the queue has already been
                // completed.
                workerQueue.Add(item);
            }

            public void Close()
            {
                Dispose();
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private void Dispose(bool isDisposing)
            {
                // Repeated Close or Dispose calls return here, so the manager's count drops only
                // once per producer.
                if (isDisposed) return;

                if (isDisposing && signalEndCallback != null)
                {
                    signalEndCallback();
                    signalEndCallback = null;
                }

                isDisposed = true;
            }
        }

        /// <summary>
        /// Consumes one queue on a dedicated or pool thread, after the previous worker has
        /// finished.
        /// </summary>
        private sealed class ThreadWorker
        {
            private Action<T> executeAction;
            private BlockingCollection<T> workerQueue;
            private IAsyncResult syncHandle;
            private Thread syncThread;
            private System.Threading.CancellationToken cancelToken;

            public ThreadWorker(Action<T> executeAction, BlockingCollection<T> workerQueue, System.Threading.CancellationToken cancelToken, IAsyncResult syncHandle)
            {
                this.executeAction = executeAction;
                this.workerQueue = workerQueue;
                this.cancelToken = cancelToken;
                this.syncHandle = syncHandle;
            }

            public ThreadWorker(Action<T> executeAction, BlockingCollection<T> workerQueue, System.Threading.CancellationToken cancelToken, Thread syncThread)
            {
                this.executeAction = executeAction;
                this.workerQueue = workerQueue;
                this.cancelToken = cancelToken;
                this.syncThread = syncThread;
            }

            public void WorkerMethod()
            {
                // Waits for the previous worker to drain its queue first.
                if (syncHandle != null)
                {
                    syncHandle.AsyncWaitHandle.WaitOne();
                    syncHandle = null;
                }

                if (syncThread != null)
                {
                    syncThread.Join();
                    syncThread = null;
                }

                try
                {
                    // Blocks for new items, ends once the queue is completed and empty, and throws
                    // when the token is canceled.
                    foreach (var item in workerQueue.GetConsumingEnumerable(cancelToken))
                    {
                        try
                        {
                            executeAction(item);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception oex)
                        {
                            string msg = "Exception on AsyncWorkerQueueManager to process item: " + typeof(T).Name;

                            // Any other failure is logged as fatal; the worker goes on with the
                            // next item.
                            logger.Fatal(msg, oex);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // An aborted queue ends its worker quietly.
                }
                finally
                {
                    workerQueue = null;
                }
            }
        }
		#endregion

    }
}
