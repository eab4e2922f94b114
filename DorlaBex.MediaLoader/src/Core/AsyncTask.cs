/*
 * Adds a task kind to the checked progress and abort pair; the kind is stored as given, without
 * validation.
 */
using System;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	public class AsyncTask : AsyncOperationInfo, IAsyncTask
	{
		public AsyncTask(IProgress progress, IAbortable abortable, AsyncTaskType taskType)
			: base(progress, abortable)
		{
			TaskType = taskType;
		}

		public AsyncTaskType TaskType { get; private set; }
	}
}
