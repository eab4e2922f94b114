/*
 * Event data for one change to an ordered list: an id for the change, the kind of action and the
 * affected items.
 */
using DorlaBex.Callezo.Core;
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
	public sealed class OrderedListChangedEventArgs
		: EventArgs
	{
		public Guid ChangeId { get; private set; }
		public OrderedListChangedAction Action { get; private set; }
		public IEnumerable<IOrderedMediaItem> ChangedItems { get; private set; }

		public OrderedListChangedEventArgs(
			Guid changeId,
			OrderedListChangedAction action,
			IEnumerable<IOrderedMediaItem> changedItems)
		{
			var ex = ErrorGenerator.NullException(changeId, "changeId")
				?? ErrorGenerator.NullException(action, "action");

			if (ex != null)
				throw ex;

			ChangeId = changeId;
			Action = action;
			// Stored as passed, not copied or null-checked, so handlers see the caller's sequence
			// itself.
			ChangedItems = changedItems;
		}
	}
}
