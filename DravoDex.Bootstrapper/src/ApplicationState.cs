namespace DravoDex.Bootstrapper
{
	/// <summary>
	/// Defines the various states the overall application can exist in.
	/// </summary>
	public enum ApplicationState
	{
		/// <summary>
		/// The application is initializing its services and configuring the IoC container.
		/// </summary>
		Undefined,

		/// <summary>
		/// The application is fully initialized but has not attempted to enter normal application run mode (logged on).
		/// </summary>
		Initialized,

		/// <summary>
		/// The application is not logged on (log off state).
		/// </summary>
		Unauthenticated,

		/// <summary>
		/// The application is fully set up and authorized.
		/// </summary>
		Authenticated,

		/// <summary>
		/// Sits between Authenticated and Terminated, so it keeps its place in the declared order.
		/// </summary>
		ManageStation,

		/// <summary>
		/// This state occurs only momentarily on application termination.
		/// </summary>
		Terminated,
	}
}
