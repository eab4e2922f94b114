/*
 * Immutable holder of a user name, a password and stations; both strings must be non-empty and the
 * stations non-null.
 */
using DorlaBex.Callezo.Core;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.MediaLoader.Contracts
{
	public sealed class LogOnServiceResult
	{
		public LogOnServiceResult(string userName, string password, IEnumerable<IStation> stations)
		{
			// The ?? chain reports only the first failure, checked in the order user name,
			// password, stations.
			var ex = ErrorGenerator.NullOrEmpty(userName, "username")
				?? ErrorGenerator.NullOrEmpty(password, "password")
				?? ErrorGenerator.NullException(stations, "stations");

			if (ex != null)
				throw ex;

			UserName = userName;
			Password = password;
			// Copied to a list so the result doesn't change with the caller's sequence.
			Stations = stations.ToList();
		}

		public string UserName { get; private set; }
		public string Password { get; private set; }
		public IEnumerable<IStation> Stations { get; private set; }
	}
}
