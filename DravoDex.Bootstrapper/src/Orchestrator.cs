/*
 * Drives the application through its screens as a state machine: Undefined, Initialized,
 * Unauthenticated, Authenticated, ManageStation and Terminated. Public calls only queue a
 * transition on the WPF dispatcher. Each transition checks the current state, throws
 * InvalidOperationException if the move is not allowed, and resolves the new screen state from a
 * container. Containers are nested: the root holds application services, an authenticated child
 * adds the credentials, and a station child under it adds the station. RegionActiveControl exposes
 * the active screen state; its setter disposes the outgoing state and raises PropertyChanged.
 */
namespace DravoDex.Bootstrapper
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Threading;
    using Unity;
    using DorlaBex.MediaLoader.Contracts;

    internal class Orchestrator : IMainViewModel, System.ComponentModel.INotifyPropertyChanged, IApplicationOrchestrator
    {
        /// <summary>
        /// Starts at Undefined. Each transition updates it first, before containers are built or
        /// the view changes.
        /// </summary>
        private ApplicationState _currentState;
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Each child container is created from the one above it and disposed before its parent;
        /// null means that level is not currently built.
        /// </summary>
        private IUnityContainer _rootContainer;
        private IUnityContainer _authenticatedContainer;
        private IUnityContainer _stationContainer;

        public IApplicationState _regionActiveControl;

        public Orchestrator(IUnityContainer rootContainer, Dispatcher dispatcher)
        {
            if (rootContainer == null)
            {
                throw new ArgumentNullException("rootContainer");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            _currentState = ApplicationState.Undefined;
            _rootContainer = rootContainer;
            _dispatcher = dispatcher;
        }

        public IApplicationState RegionActiveControl
        {
            get
            {
                return _regionActiveControl;
            }
            private set
            {
                // Assigning the same instance does nothing. Otherwise the old state is disposed
                // first, which for AuthenticatedApplicationState disposes its own container.
                // Listeners are told of the change even when the new value is null.
                if (_regionActiveControl != value)
                {
                    if (_regionActiveControl != null)
                    {
                        _regionActiveControl.Dispose();
                        _regionActiveControl = null;
                    }

                    _regionActiveControl = value;
                    NotifyPropertyChanged("RegionActiveControl");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies", Justification = "will lazy load next time.")]
        private void TransitionToInitializedState()
        {
            // Runs only from Undefined. The main window is shown before any screen state is
            // assigned, then control passes straight to Unauthenticated.
            if (_currentState != ApplicationState.Undefined)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Operation not allowed while in state: {0}", _currentState));
            }

            _currentState = ApplicationState.Initialized;

            var mainWindow = _rootContainer.Resolve<Window>("MainView");
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();

            TransitionToUnAuthenticatedState();
        }

        [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies", Justification = "will lazy load next time.")]
        private void TransitionToUnAuthenticatedState()
        {
            // Allowed from every state except Terminated, so it serves both as the first screen
            // after initialization and as sign-out. Disposing the authenticated container also
            // drops any station container.
            if (_currentState == ApplicationState.Terminated)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Operation not allowed while in state: {0}", _currentState));
            }

            _currentState = ApplicationState.Unauthenticated;
            DisposeOfAuthenticatedContainer();

            RegionActiveControl = _rootContainer.Resolve<IApplicationState>(_currentState.ToString());
        }

        [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies", Justification = "will lazy load next time.")]
        private void TransitionToAuthenticatedState(IAuthenticationCredentials credentials)
        {
            // Rejected only in Initialized and Terminated. From Authenticated or ManageStation,
            // the existing authenticated container is reused when the credentials match.
            if (_currentState == ApplicationState.Initialized || _currentState == ApplicationState.Terminated)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Operation not allowed while in state: {0}", _currentState));
            }

            _currentState = ApplicationState.Authenticated;
            CreateAuthenticatedContainer(credentials);

            RegionActiveControl = _authenticatedContainer.Resolve<IApplicationState>(_currentState.ToString());
        }

        [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies", Justification = "will lazy load next time.")]
        private void TransitionToManageStationState(IStation station)
        {
            // Reachable only from Authenticated, which guarantees _authenticatedContainer exists
            // for the station child built below.
            if (_currentState != ApplicationState.Authenticated)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Operation not allowed while in state: {0}", _currentState));
            }

            _currentState = ApplicationState.ManageStation;
            CreateStationContainer(station);

            RegionActiveControl = _stationContainer.Resolve<IApplicationState>(_currentState.ToString());
        }

        [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies", Justification = "We're terminating the application anyway. Lazy loading is as good as non-lazy loading.")]
        private void TransitionToTerminatedState()
        {
            if (_currentState == ApplicationState.Terminated)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Operation not allowed while in state: {0}", _currentState));
            }

            _currentState = ApplicationState.Terminated;
            // Disposes the station, authenticated and root containers in that order. It must call
            // Shutdown itself, because the bootstrapper sets ShutdownMode to OnExplicitShutdown.
            DisposeOfRootContainer();

            Application.Current.Shutdown();
        }

        private void CreateStationContainer(IStation newStation)
        {
            if (_stationContainer != null)
            {
                // Dispose of the station container because we already have one loaded into state
                // for a different station
                var station = _stationContainer.Resolve<IStation>();
                // Example: with station 7 loaded, a request for station 7 keeps the container and
                // its registrations. A request for station 9 disposes it, so a fresh child is
                // built below.
                if (station.StationId != newStation.StationId)
                {
                    DisposeOfStationContainer();
                }
            }

            // If the container was disposed above, create a new container
            // or create a new container if the container does not exist.

            if (_stationContainer == null)
            {
                _stationContainer = _authenticatedContainer.CreateChildContainer();
                _stationContainer.RegisterInstance(newStation);
            }
        }

        private void CreateAuthenticatedContainer(IAuthenticationCredentials newCredentials)
        {
            if (_authenticatedContainer != null)
            {
                // Diposable container because we already have one loaded into state
                // with different user credentials
                var credentials = _authenticatedContainer.Resolve<IAuthenticationCredentials>();
                // Reuse needs both the user name and the password to match. A change in either
                // disposes the authenticated container and, with it, any station container.
                if (credentials.UserName != newCredentials.UserName || credentials.Password != newCredentials.Password)
                {
                    DisposeOfAuthenticatedContainer();
                }
            }

            // If the container was disposed above, create a new container
            // or create a new container if the container does not exist.

            if (_authenticatedContainer == null)
            {
                _authenticatedContainer = _rootContainer.CreateChildContainer();
                _authenticatedContainer.RegisterInstance(newCredentials);
            }
        }

        private void DisposeOfStationContainer()
        {
            if (_stationContainer != null)
            {
                // The active state is cleared first, which disposes it while the container it was
                // resolved from is still alive.
                RegionActiveControl = null;

                _stationContainer.Dispose();
                _stationContainer = null;
            }
        }

        private void DisposeOfAuthenticatedContainer()
        {
            // Children go first, so no station container outlives its authenticated parent.
            DisposeOfStationContainer();

            if (_authenticatedContainer != null)
            {
                RegionActiveControl = null;
                _authenticatedContainer.Dispose();
                _authenticatedContainer = null;
            }
        }

        private void DisposeOfRootContainer()
        {
            DisposeOfAuthenticatedContainer();

            if (_rootContainer != null)
            {
                RegionActiveControl = null;

                _rootContainer.Dispose();
                _rootContainer = null;
            }
        }

        public void Initialize()
        {
            // BeginInvoke returns at once. The transition runs later on the dispatcher thread, in
            // the order queued, and any InvalidOperationException it throws is raised there rather
            // than to the caller.
            _dispatcher.BeginInvoke((Action)TransitionToInitializedState);
        }

        public void SelectStation(IAuthenticationCredentials credentials)
        {
            // Queues the move to Authenticated with these credentials; nothing is checked until
            // the transition runs.
            _dispatcher.BeginInvoke((Action<IAuthenticationCredentials>)TransitionToAuthenticatedState, credentials);
        }

        public void ManageStation(IStation station)
        {
            _dispatcher.BeginInvoke((Action<IStation>)TransitionToManageStationState, station);
        }

        /// <summary>
        /// Queues the return to Unauthenticated, which drops the authenticated and station
        /// containers.
        /// </summary>
        public void SignOut()
        {
            _dispatcher.BeginInvoke((Action)TransitionToUnAuthenticatedState);
        }

        public void Terminate()
        {
            _dispatcher.BeginInvoke((Action)TransitionToTerminatedState);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
