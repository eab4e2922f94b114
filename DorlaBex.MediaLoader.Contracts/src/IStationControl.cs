using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Starts, stops and skips on the station, and reports its status.
    /// </summary>
    public interface IStationControl
    {
        StationStatus Status { get; }

        /// <summary>
        /// The service's message from the last start refused for too little ad space.
        /// </summary>
        string MinimumAdSpaceConstraintMessage { get; }

        event EventHandler StatusChanged;

        event EventHandler MinimumAdSpaceConstraintViolated;

        void AsyncStart();

        void AsyncStop();

        void AsyncSkip();
    }
}
