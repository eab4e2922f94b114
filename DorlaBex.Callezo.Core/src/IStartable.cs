namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// Interface for start callback.
	/// </summary>
	public interface IStartable
	{
		/// <summary>
		/// Callback for starting the module.
		/// </summary>
		void StartModule();
	}
}
