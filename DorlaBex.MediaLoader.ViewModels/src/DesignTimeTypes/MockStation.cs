using System.ComponentModel;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
	/// <summary>
	/// A started station with a name and sample addresses, for the designer.
	/// </summary>
	public class MockStation : IStation
	{
		#region Public Properties

		public int StationId { get; private set; }

		public string StationName { get; private set; }

		public string StationDescription { get; private set; }

		public string LogoUrl { get; private set; }

		public string WebsiteUrl { get; private set; }

		public string ListenUrl { get; private set; }

		public bool IsStarted { get; private set; }

		public ResourcePermissions Permissions { get; private set; }

		#endregion

		// Nothing changes after construction, so nothing is ever raised.
		public event PropertyChangedEventHandler PropertyChanged;

		#region Ctor

		public MockStation(string stationName)
		{
			StationId = 1;
			StationName = stationName;
			StationDescription = stationName;
			LogoUrl = "http://www.foo.com/logo.png";
			WebsiteUrl = "http://www.foo.com";
			ListenUrl = "http://www.foo.com/listen";
			IsStarted = true;
			Permissions = ResourcePermissions.None;
		}

		#endregion
	}
}
