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
		/// The queue has no DequeueRange of its own for this call to hand on to: queued items are
		/// taken only by the queue's worker.
		/// </summary>
		public static void DequeueRange<T>(this IAsyncWorkerQueueManager<T> asyncWorkerQueue, IEnumerable<T> items)
		{
            throw new System.NotSupportedException("The queue's items are taken only by its worker.");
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
