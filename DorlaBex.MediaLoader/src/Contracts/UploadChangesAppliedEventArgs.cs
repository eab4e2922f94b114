/*
 * Hands the statistics of an applied upload to event handlers as a single object, not as per-table
 * counts.
 */
using System;
using Microsoft.Synchronization;

namespace DorlaBex.MediaLoader.Contracts
{
	public sealed class UploadChangesAppliedEventArgs : EventArgs
	{
		public SyncOperationStatistics Statistics { get; private set; }

		public UploadChangesAppliedEventArgs(SyncOperationStatistics statistics)
		{
			Statistics = statistics;
		}
	}
}
