using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Contracts
{
	/// <summary>
	///    Contains IAsyncWorkerQueueManager extension methods.
	/// </summary>
	public static class AsyncWorkerQueueManagerExtensions
	{
		#region Public Methods

		public static void EnqueueRange<T>(this IAsyncWorkerQueueManager<T> asyncWorkerQueue, IEnumerable<T> items)
		{
			// The producer is disposed even if enumerating the items throws. Items enqueued before
			// the failure stay queued.
			using (var producer = asyncWorkerQueue.NewProducer())
			{
				foreach (var item in items)
				{
					producer.Enqueue(item);
				}
			}
		}

		/// <summary>
		/// Has the same signature as the queue's own DequeueRange, so which method the inner call
		/// binds to depends on the interface.
		/// </summary>
		public static void DequeueRange<T>(this IAsyncWorkerQueueManager<T> asyncWorkerQueue, IEnumerable<T> items)
		{
            asyncWorkerQueue.DequeueRange(items);
		}

		/// <summary>
		/// Queues one item through a producer of its own, which is closed at once.
		/// </summary>
		public static void QuickEnqueue<T>(this IAsyncWorkerQueueManager<T> asyncWorkerQueue, T item)
		{
			using (var producer = asyncWorkerQueue.NewProducer())
			{
				producer.Enqueue(item);
			}
		}

		/// <summary>
		/// Queues an event to be raised later by the queue's worker, with the given sender.
		/// </summary>
		public static void EnqueueEvent<T>(this IAsyncWorkerQueueProducer<EventQueueItem<T>> producer, object sender, T eventArgs)
			where T : System.EventArgs
		{
			producer.Enqueue(new EventQueueItem<T>(sender, eventArgs));
		}

		#endregion //Public Methods
	}
}
