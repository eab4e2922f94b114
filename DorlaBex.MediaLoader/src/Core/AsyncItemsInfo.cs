/*
 * Wraps a sequence of items together with the progress and abort handles that the base constructor
 * checks first. A null items argument throws ArgumentNullException before Items is set.
 */
using System;
using System.Collections.Generic;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	public class AsyncItemsInfo<T> : AsyncOperationInfo, IAsyncItemsInfo<T>
	{
		public AsyncItemsInfo(IProgress progress, IAbortable abortable, IEnumerable<T> items)
			: base(progress, abortable)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(items, @"items");
			if (ex != null)
			{
				throw ex;
			}

			Items = items;
		}

		public IEnumerable<T> Items { get; private set; }
	}
}
