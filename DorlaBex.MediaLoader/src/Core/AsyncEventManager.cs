/*
 * Delivers events of type T through a bounded background queue. Each queued item carries a sender
 * and event arguments, and ProcessWork hands them to the Changed handlers, so subscribers run from
 * the queue's processing rather than from the code that enqueued the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.Callezo.Core;


namespace DorlaBex.MediaLoader.Core
{
	///<summary>
	/// An event manager that asynchronously raises the Changed event from a Queue
	///</summary>
	internal sealed class AsyncEventManager<T> : AsyncWorkerQueueManager<EventQueueItem<T>>, IAsyncEventManager<T>
		where T : EventArgs
	{
		private const int MaxEventQueueSize = 25000;

		public event EventHandler<T> Changed;

		public AsyncEventManager()
			: base(MaxEventQueueSize, TimeSpan.FromSeconds(5), false)
		{
		}

		protected override void ProcessWork(EventQueueItem<T> item)
		{
			EventHandler<T> changed = Changed;

			if (Changed != null)
			{
				changed(item.Sender, item.eventArgs);
			}
		}
	}
}
