using System;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using log4net;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DravoDex.DravoDexApi.SamVibeClientService;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Starts, stops and skips on the station through the station api client, off the caller's
    /// thread, and keeps the station's status: it asks for it after each command and then at a
    /// fixed interval, and raises StatusChanged when it differs.
    /// </summary>
    public sealed class StationControl : IStationControl, IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// How often the status is asked for when no command is sent.
        /// </summary>
        private static readonly TimeSpan StatusInterval = TimeSpan.FromSeconds(30);

        private readonly IDravoDexStationApiClient _stationApiClient;
        private readonly object _locker = new object();
        private readonly Timer _statusTimer;
        private StationStatus _status;
        private string _minimumAdSpaceConstraintMessage;

        public StationControl(IDravoDexStationApiClient stationApiClient)
        {
            var ex = ErrorGenerator.NullException(stationApiClient, "stationApiClient");
            if (ex != null) throw ex;

            _stationApiClient = stationApiClient;
            // Stopped with no listener count until the service has answered.
            _status = new StationStatus(null, StationState.Stopped);
            _statusTimer = new Timer(x => RefreshStatus(), null, TimeSpan.Zero, StatusInterval);
        }

        public event EventHandler StatusChanged;

        public event EventHandler MinimumAdSpaceConstraintViolated;

        public StationStatus Status
        {
            get { lock (_locker) { return _status; } }
        }

        public string MinimumAdSpaceConstraintMessage
        {
            get { lock (_locker) { return _minimumAdSpaceConstraintMessage; } }
        }

        public void AsyncStart()
        {
            RunCommand(Start);
        }

        public void AsyncStop()
        {
            RunCommand(_stationApiClient.StopStation);
        }

        public void AsyncSkip()
        {
            RunCommand(_stationApiClient.SkipToNextTrack);
        }

        public void Dispose()
        {
            _statusTimer.Dispose();
        }

        /// <summary>
        /// A start refused for too little ad space keeps the service's message and raises
        /// MinimumAdSpaceConstraintViolated.
        /// </summary>
        private void Start()
        {
            try
            {
                _stationApiClient.StartStation();
            }
            catch (FaultException<MinimumAdSpaceRequiredFault> ex)
            {
                lock (_locker)
                {
                    _minimumAdSpaceConstraintMessage = ex.Message;
                }
                Raise(MinimumAdSpaceConstraintViolated);
            }
        }

        /// <summary>
        /// Runs the command on the thread pool and then asks for the status; a failure is logged.
        /// </summary>
        private void RunCommand(Action command)
        {
            ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    command();
                }
                catch (Exception ex)
                {
                    logger.Error("Station command failed", ex);
                }
                RefreshStatus();
            });
        }

        private void RefreshStatus()
        {
            StationStatus newStatus;
            try
            {
                newStatus = _stationApiClient.RetrieveStationStatus();
            }
            catch (Exception ex)
            {
                logger.Warn("Unable to retrieve the station status", ex);
                return;
            }

            if (newStatus == null)
                return;

            bool changed;
            lock (_locker)
            {
                changed = _status.StationState != newStatus.StationState ||
                          _status.CurrentListeners != newStatus.CurrentListeners;
                _status = newStatus;
            }

            if (changed)
                Raise(StatusChanged);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
