/*
 * Event data for a batch of log entries. A null sequence is rejected, and any other sequence is
 * copied to a list so later changes to the source don't show.
 */
using DorlaBex.Callezo.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.MediaLoader.Contracts
{
	public class LogEntriesAddedEventArgs : EventArgs
	{
		public IEnumerable<ILogEntry> AddedEntries { get; private set; }

		public LogEntriesAddedEventArgs(IEnumerable<ILogEntry> addedEntries)
		{
			var ex = ErrorGenerator.NullException(addedEntries, "addedEntries");

			if (ex != null)
				throw ex;

			AddedEntries = addedEntries.ToList();
		}
	}
}
