namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// Interface for stop callback.
	/// </summary>
	public interface IStopable
	{
		/// <summary>
		/// Callback for stopping the module.
		/// </summary>
		void StopModule();
	}
}
