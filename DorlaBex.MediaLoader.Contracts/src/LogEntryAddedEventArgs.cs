/*
 * Event data for one log entry; the constructor throws the exception ErrorGenerator builds when
 * the entry is null.
 */
using DorlaBex.Callezo.Core;
using System;

namespace DorlaBex.MediaLoader.Contracts
{
	public class LogEntryAddedEventArgs : EventArgs
	{
		public ILogEntry AddedEntry { get; private set; }

		public LogEntryAddedEventArgs(ILogEntry addedEntry)
		{
			var ex = ErrorGenerator.NullException(addedEntry, "addedEntry");

			if (ex != null)
				throw ex;

			AddedEntry = addedEntry;
		}
	}
}
