/*
 * Pairs a progress reporter with an abort handle for an asynchronous operation and refuses
 * construction when either one is null. Both properties are set once and only privately.
 */
using System;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	public class AsyncOperationInfo : IAsyncOperationInfo
	{
		public AsyncOperationInfo(IProgress progress, IAbortable abortable)
		{
			// The ?? chain checks progress first, so when both arguments are null the exception
			// names progress.
			ArgumentNullException ex = ErrorGenerator.NullException(progress, @"progress") ??
									   ErrorGenerator.NullException(abortable, @"abortable");
			if (ex != null)
			{
				throw ex;
			}

			Progress = progress;
			Abortable = abortable;
		}

		public IProgress Progress { get; private set; }

		public IAbortable Abortable { get; private set; }
	}
}
