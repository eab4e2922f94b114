using System;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Watches background work started by <see cref="ActionExtensions"/>: waits for it off the
	/// caller's thread and reports a timeout or a failure.
	/// </summary>
	public interface IAsyncExceptionTracker
	{
		/// <summary>
		/// Tracks a started background call.
		/// </summary>
		/// <param name="checkAction">Completes the call; it throws the exception the call ended with, if any.</param>
		/// <param name="asyncResult">The pending result of the call.</param>
		/// <param name="timeOut">How long the call may take before a timeout is reported.</param>
		void Track(Action checkAction, IAsyncResult asyncResult, TimeSpan timeOut);
	}
}
