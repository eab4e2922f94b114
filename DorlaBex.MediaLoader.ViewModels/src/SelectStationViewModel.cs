/*
 * Lists the stations of the signed-in account without blocking the constructor. The constructor
 * resolves the server client, orchestrator and credentials, marks itself busy and starts the
 * station retrieval on a thread-pool thread. The callback then fills Stations and ErrorMessage and
 * clears the busy flag, all on that pool thread. The two commands hand a chosen station, or a
 * sign-out, to the orchestrator. In design mode none of this runs and Stations is just an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// View model of the station selection: lists the stations of the signed-in account and hands
    /// the chosen one to the orchestrator.
    /// </summary>
    public sealed class SelectStationViewModel : ViewModelBase
    {
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Wrapped in a delegate so the blocking server call runs on a thread-pool thread, with
        /// EndInvoke collecting its result or exception in the callback.
        /// </summary>
        private readonly Func<IDravoDexLogOnApiClient, IAuthenticationCredentials, IList<IStation>> _retrieveStationsAction = (c, cr) => c.RetrieveStations(cr).ToList();
        private readonly IDravoDexLogOnApiClient _logOnApiClient;
        private readonly IApplicationOrchestrator _applicationOrchestrator;
        private readonly IAuthenticationCredentials _credentials;
        private IList<IStation> _stations;
        private string _errorMessage;
        private bool _isBusyRetrievingStations;

        public IList<IStation> Stations
        {
            get { return _stations; }
            private set
            {
                // Unlike the other two setters, this one raises PropertyChanged on every
                // assignment, even when the same list is assigned again.
                _stations = value;
                RaisePropertyChanged("Stations");
            }
        }

        /// <summary>
        /// Why the stations could not be listed; empty when they could.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        public bool IsBusyRetrievingStations
        {
            get { return _isBusyRetrievingStations; }
            private set
            {
                if (_isBusyRetrievingStations != value)
                {
                    _isBusyRetrievingStations = value;
                    RaisePropertyChanged("IsBusyRetrievingStations");
                }
            }
        }

        /// <summary>
        /// Manages the station given as the parameter.
        /// </summary>
        public ICommand ManageStationCommand { get; private set; }

        /// <summary>
        /// Goes back to the sign-in screen.
        /// </summary>
        public ICommand SignOutCommand { get; private set; }

        public SelectStationViewModel()
        {
            if (IsInDesignMode)
            {
                // Design mode returns before any service is resolved, so both commands stay null
                // and no server call is made.
                Stations = new List<IStation>();
                return;
            }

            _logOnApiClient = ViewModelContainer.Resolve<IDravoDexLogOnApiClient>();
            _applicationOrchestrator = ViewModelContainer.Resolve<IApplicationOrchestrator>();
            _credentials = ViewModelContainer.Resolve<IAuthenticationCredentials>();

            ManageStationCommand = new RelayCommand<IStation>(ManageStationOperation);
            SignOutCommand = new RelayCommand(SignOutOperation);

            // The flag is set before BeginInvoke. Set afterwards, a fast callback's false could be
            // overwritten with true, leaving the view busy for good.
            IsBusyRetrievingStations = true;
            _retrieveStationsAction.BeginInvoke(_logOnApiClient, _credentials, RetrieveStationsCallback, null);
        }

        private void ManageStationOperation(IStation station)
        {
            // The parameter must be a non-null station, since its id is read before the
            // orchestrator is called.
            logger.InfoFormat("Station {0} selected.", station.StationId);
            _applicationOrchestrator.ManageStation(station);
        }

        private void SignOutOperation()
        {
            _applicationOrchestrator.SignOut();
        }

        private void RetrieveStationsCallback(IAsyncResult result)
        {
            try
            {
                // EndInvoke rethrows any exception from RetrieveStations or ToList here, which
                // sends it to the catch below.
                Stations = _retrieveStationsAction.EndInvoke(result);
                ErrorMessage = string.Empty;
            }
            catch (Exception ex)
            {
                logger.Error("Retrieving the stations failed.", ex);
                // On failure Stations becomes an empty list rather than null. The exception's
                // message is what the view shows as the reason.
                Stations = new List<IStation>();
                ErrorMessage = ex.Message;
            }
            finally
            {
                // Runs in both outcomes, so the busy flag is always cleared once the retrieval
                // ends.
                IsBusyRetrievingStations = false;
            }
        }
    }
}
