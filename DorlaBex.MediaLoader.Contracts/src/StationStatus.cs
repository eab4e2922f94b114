/*
 * A serializable pair of a listener count, which may be null, and a station state.
 */
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts
{
	[DataContract(Namespace = "http://schema.mediavendor.example/medialocker/datatypes")]
	public sealed class StationStatus
	{
		public StationStatus(long? currentListeners, StationState stationState)
		{
			CurrentListeners = currentListeners;
			StationState = stationState;
		}

		/// <summary>
		/// DataContractSerializer doesn't run constructors, so deserialized instances get their
		/// values through these private setters.
		/// </summary>
		[DataMember]
		public long? CurrentListeners { get; private set; }

		[DataMember]
		public StationState StationState { get; private set; }
	}
}
