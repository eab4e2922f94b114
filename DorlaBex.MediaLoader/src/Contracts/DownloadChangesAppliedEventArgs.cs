/*
 * Wraps the per-table delete, insert and update counts from an applied download so event handlers
 * receive them as one sequence.
 */
using System;
using System.Collections.Generic;
using Microsoft.Synchronization;

namespace DorlaBex.MediaLoader.Contracts
{
	public sealed class DownloadChangesAppliedEventArgs : EventArgs
	{
		public IEnumerable<DataTableChanges> TablesChanges { get; private set; }

		public DownloadChangesAppliedEventArgs(IEnumerable<DataTableChanges> tablesChanges)
		{
			TablesChanges = tablesChanges;
		}
	}
}
