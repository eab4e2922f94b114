/*
 * Drives the station's start/stop, skip and web player controls and shows listener counts. Outside
 * design mode the constructor resolves the station, the messenger, the station control and the
 * media library. It then subscribes to status changes, ad-space violations and media set changes,
 * builds the commands and calls UpdateStatus. Status events and media set events both lead to
 * UpdateStatus, which copies the running state and the current listener count from the control's
 * status; PeakListeners is derived from those listener updates. Start, stop and skip are
 * asynchronous requests to the station control. The combined start/stop command refuses to start
 * when no media item is Available and posts a dialog message instead.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using Contracts;

    public sealed class StationControlViewModel : ViewModelBase
    {
        public StationControlViewModel() 
        {
            // Design mode fills in fixed sample values and a mock station and skips service
            // resolution, so the services and commands stay null.
            if (IsInDesignMode)
            {
                this._currentListeners = 567;
                this._peakListeners = 1234;
                this._isRunning = true;

                this._station = new DesignTimeTypes.MockStation("My Station Rocks");
                return;
            }

            this._station = ViewModelContainer.Resolve<IStation>();

            this._messenger = ViewModelContainer.Resolve<Messenger>();

            this._stationControl = ViewModelContainer.Resolve<IStationControl>();
            this._stationControl.StatusChanged += HandleStatusChanged;
            this._stationControl.MinimumAdSpaceConstraintViolated += HandleMinimumAdSpaceViolated;

            this._mediaItemLibrary = 
                ViewModelContainer.Resolve<IMediaItemLibrary>();
            this._mediaItemLibrary.MediaItemSetChanged += HandleMediaItemChanged;

            // No can-execute predicate is given. The choice between start and stop, and the media
            // check, both happen inside StartStopOperation.
            this.StartStopCommand = new SecureRelayCommand(StartStopOperation, null, ResourcePermissions.StartStopStation);

            this.StartCommand = new RelayCommand(StartOperation);
            // Stop and skip are enabled only while IsRunning is true. StartCommand has no
            // predicate and does not perform the media check that StartStopCommand does.
            this.StopCommand = new RelayCommand(StopOperation, () => this.IsRunning);
            this.SkipCommand = new RelayCommand(SkipOperation, () => this.IsRunning);

            this.OpenWebPlayerCommand = new SecureRelayCommand(OpenWebPlayerOperation, CanOpenWebPlayer, ResourcePermissions.LaunchWebPlayer);

            this.DummyKeydownCommand = new RelayCommand<KeyEventArgs>(DummyKeyDownOperation);

            this.UpdateStatus();
        }

        private bool CanOpenWebPlayer()
        {
            // Both a station and a running state are required, so the listen URL is offered only
            // while the station plays.
            return this._station != null && this.IsRunning;
        }

        private void OpenWebPlayerOperation()
        {
            // The string form of the station's listen URL is handed to Process.Start to open it
            // outside the application.
            var psInfo = new ProcessStartInfo(this._station.ListenUrl.ToString());
            Process.Start(psInfo);
        }

        private readonly Messenger _messenger;
        private readonly IStationControl _stationControl;

        private bool _isRunning;

        public bool IsRunning
        {
            get { return this._isRunning; }
            private set
            {
                if(this._isRunning != value)
                {
                    this._isRunning = value;
                    
                } 
                
                this.RaisePropertyChanged("IsRunning");
            }
        }


        private long? _currentListeners;

        public long? CurrentListeners
        {
            get { return this._currentListeners; }
            private set
            {
                if (this._currentListeners != value)
                {
                    this._currentListeners = value;
                    if (this._currentListeners.HasValue)
                    {
                        // Peak only ever grows. With a peak of 1234, a current count of 1500 sets
                        // the peak to 1500, and a later drop to 800 leaves it at 1500. A null
                        // count leaves the peak untouched.
                        this.PeakListeners = Math.Max(this._currentListeners.Value, this._peakListeners);
                    }
                    this.RaisePropertyChanged("CurrentListeners");
                }
            }
        }

        private long _peakListeners;

        public long PeakListeners
        {
            get { return this._peakListeners; }
            private set
            {
                this._peakListeners = value;
                this.RaisePropertyChanged("PeakListeners");
            }
        } 


        private readonly IStation _station;

        public IStation Station
        {
            get { return this._station; }
        }


        private readonly IMediaItemLibrary _mediaItemLibrary;

        /// <summary>
        /// If any media items are in a state that can procede to playing status, 
        /// the station is ready to start.
        /// </summary>
        /// <returns>True if the station is ready to start.</returns>
        public bool HasValidMediaItems()
        {
            var result = false;
            // The query keeps at most one Available item because only whether any exists matters;
            // the result is true when the search returns that match.
            if (this._mediaItemLibrary.Search(o => o.Where(i => i.MediaStatus == MediaStatus.Available).Take(1)).Count() > 0)
            {
                result = true;
            }
            return result;   
        }

        public SecureRelayCommand StartStopCommand { get; private set; }

        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand SkipCommand { get; private set; }
        public ICommand OpenWebPlayerCommand { get; private set; }

        public ICommand DummyKeydownCommand { get; private set; }


        private void StartStopOperation()
        {
            // A running station is stopped whatever the state of the library.
            if (this.IsRunning)
            {
                this.StopOperation();
                return;
            }

            if (this.HasValidMediaItems())
            {
                this.StartOperation();
                return;
            }
            // Reached only when the station is stopped and no item is Available; the user is told
            // through the messenger instead of the station starting.
            this._messenger.Send(new GeneralDialogMessage("Station can not be started because no tracks are ready yet."));
        }

        private void StartOperation()
        {
            // The request is asynchronous. IsRunning changes only when the control later raises
            // StatusChanged and UpdateStatus reads the new state.
            this._stationControl.AsyncStart();
        }

        private void StopOperation()
        {
            this._stationControl.AsyncStop();
        }

        private void SkipOperation()
        {
            this._stationControl.AsyncSkip();
        }

        public void DummyKeyDownOperation(KeyEventArgs e)
        {
        }

        private void HandleStatusChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        private void HandleMediaItemChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            this.UpdateStatus();
        }


        /// <summary>
        /// IsRunning is recomputed from the current status before the user is told, so the controls
        /// reflect the stopping station. The dialog text comes from the control's
        /// MinimumAdSpaceConstraintMessage.
        /// </summary>
        private void HandleMinimumAdSpaceViolated(object sender, EventArgs e)
        {
            // running operations termination means running -> stopping
            IsRunning = _stationControl.Status.StationState == StationState.Running;
            // post a message to the user for feedback.
            this._messenger.Send(new GeneralDialogMessage(this._stationControl.MinimumAdSpaceConstraintMessage));
        }


        private void UpdateStatus()
        {
            // Called from the constructor, from StatusChanged and from MediaItemSetChanged; it
            // reads a fresh Status for each value.
            this.IsRunning = this._stationControl.Status.StationState == StationState.Running;
            this.CurrentListeners = this._stationControl.Status.CurrentListeners;
        }

        public override void Cleanup()
        {
            if(this._stationControl != null)
            {
                this._stationControl.StatusChanged -= this.HandleStatusChanged;
                this._stationControl.MinimumAdSpaceConstraintViolated -= this.HandleMinimumAdSpaceViolated;
            }
            base.Cleanup(); // Call the base class

        }
    }
}
