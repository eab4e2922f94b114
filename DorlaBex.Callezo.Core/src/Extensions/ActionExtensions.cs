using System;
using System.Threading.Tasks;
using DorlaBex.Callezo.Core;
using log4net;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Starts actions in the background. Each pending call is handed, with its time limit, to the
	/// tracker set by <see cref="SetTracker"/>, which reports timeouts and exceptions.
	/// </summary>
	public static class ActionExtensions
	{
		/// <summary>
		/// The time limit used when the caller gives none.
		/// </summary>
		public static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(1);

		private static readonly ILog logger = LogManager.GetLogger(typeof(ActionExtensions));

		private static IAsyncExceptionTracker tracker;

		/// <summary>
		/// Sets the tracker that watches the background calls started from now on.
		/// </summary>
		public static void SetTracker(IAsyncExceptionTracker asyncExceptionTracker)
		{
			tracker = asyncExceptionTracker;
		}

		public static void SafeBeginInvoke(this Action action)
		{
			SafeBeginInvoke(action, DefaultTimeout);
		}

		public static void SafeBeginInvoke(this Action action, TimeSpan timeout)
		{
			var ex = ErrorGenerator.NullException(action, "action");
			if (ex != null)
				throw ex;

			Start(() => action(), timeout);
		}

		public static void SafeBeginInvoke<T1>(this Action<T1> action, T1 arg1)
		{
			SafeBeginInvoke(action, arg1, DefaultTimeout);
		}

		public static void SafeBeginInvoke<T1>(this Action<T1> action, T1 arg1, TimeSpan timeout)
		{
			var ex = ErrorGenerator.NullException(action, "action");
			if (ex != null)
				throw ex;

			Start(() => action(arg1), timeout);
		}

		public static void SafeBeginInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			SafeBeginInvoke(action, arg1, arg2, DefaultTimeout);
		}

		public static void SafeBeginInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2, TimeSpan timeout)
		{
			var ex = ErrorGenerator.NullException(action, "action");
			if (ex != null)
				throw ex;

			Start(() => action(arg1, arg2), timeout);
		}

		public static void SafeBeginInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			SafeBeginInvoke(action, arg1, arg2, arg3, DefaultTimeout);
		}

		public static void SafeBeginInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, TimeSpan timeout)
		{
			var ex = ErrorGenerator.NullException(action, "action");
			if (ex != null)
				throw ex;

			Start(() => action(arg1, arg2, arg3), timeout);
		}

		/// <summary>
		/// Runs the call on the thread pool. With a tracker the pending task goes to it; the check
		/// action rethrows the call's exception. Without one, a failure is only logged here.
		/// </summary>
		private static void Start(Action call, TimeSpan timeout)
		{
			Task task = Task.Factory.StartNew(call, TaskCreationOptions.None);

			var currentTracker = tracker;
			if (currentTracker != null)
			{
				currentTracker.Track(() => task.GetAwaiter().GetResult(), task, timeout);
			}
			else
			{
				task.ContinueWith(
					t => logger.Error("Background task caused exception.", t.Exception.GetBaseException()),
					TaskContinuationOptions.OnlyOnFaulted);
			}
		}
	}
}
