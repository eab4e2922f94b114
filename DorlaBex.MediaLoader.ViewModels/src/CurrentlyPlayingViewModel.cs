/*
 * Keeps the now-playing and up-next display in step with the play history, the queue and the
 * station state. Outside design mode the constructor resolves the three services, subscribes to
 * their change events and calls Refresh once. After that, every event calls Refresh, which reads
 * the last history entry, the queue's top item and the station's running state. A skip sets a
 * pending flag that blocks further skips until the history list next reports a change. Cleanup
 * detaches the three handlers.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using GalaSoft.MvvmLight;
    using Contracts;

    public sealed class CurrentlyPlayingViewModel : ViewModelBase
    {
        public CurrentlyPlayingViewModel()
        {
            // In the designer no services are resolved and no events are hooked, so the three
            // service fields stay null; the null checks in Cleanup rely on that.
            if(IsInDesignMode)
            {
                this._currentlyPlaying = DesignTimeItemsGenerator.GenerateHistoryItemViewModels().FirstOrDefault();
                this._upNext = DesignTimeItemsGenerator.GenerateOrderedMediaItems().FirstOrDefault().Item;
                return;
            }

            this._stationControl = ViewModelContainer.Resolve<IStationControl>();
            this._historyList = ViewModelContainer.Resolve<IHistoryList>();
            this._queuePlaylist = ViewModelContainer.Resolve<IQueuePlaylist>();

            // The command pairs SkipOperation and CanSkip with the Skip resource permission.
            this.SkipCommand = new SecureRelayCommand(SkipOperation,CanSkip, ResourcePermissions.Skip);


            // Hook up events
            this._historyList.Changed += this.HistoryListChangedEventHandler;
            this._queuePlaylist.Changed += this.QueuePlaylistEventHandler;
            this._stationControl.StatusChanged += this.StationControlStatusChanged;

            // Called once here so the properties hold current values before any event fires.
            this.Refresh();
        }

        private readonly IQueuePlaylist _queuePlaylist;
        private readonly IHistoryList _historyList;
        private readonly IStationControl _stationControl;

        /// <summary>
        /// Set by SkipOperation and cleared only by HistoryListChangedEventHandler.
        /// </summary>
        private bool skipRequestPending;

        private HistoryItemViewModel _currentlyPlaying;

        public HistoryItemViewModel CurrentlyPlaying
        {
            get { return this._currentlyPlaying; }
            set
            {
                // This is a reference comparison. Refresh builds a new HistoryItemViewModel each
                // time, so while history is non-empty every refresh raises a notification, even
                // for the same track.
                if(!ReferenceEquals(this._currentlyPlaying, value))
                {
                    this._currentlyPlaying = value;
                    this.RaisePropertyChanged("CurrentlyPlaying");
                }
            }
        }

        private IMediaItemReadOnly _upNext;

        public IMediaItemReadOnly UpNext
        {
            get { return this._upNext; }
            set
            {
                // This is a reference comparison, so refreshing with the same queued item object
                // raises no notification.
                if(!ReferenceEquals(this._upNext, value))
                {
                    this._upNext = value;
                    this.RaisePropertyChanged("UpNext");
                }
            }
        }

        private bool _isStationRunning;

        public bool IsStationRunning
        {
            get { return this._isStationRunning; }
            private set
            {
                if (value != this._isStationRunning)
                {
                    this._isStationRunning = value;
                    this.RaisePropertyChanged("IsStationRunning");
                }
            }
        }

        public ICommand SkipCommand { get; private set; }

        private void SkipOperation()
        {
            // The flag is set before the asynchronous skip is requested, so CanSkip already
            // refuses a second request while the skip is in flight.
            this.skipRequestPending = true;
            this._stationControl.AsyncSkip();
        }

        private bool CanSkip()
        {
            // if the station isn't in running state we can't skip.
            if (this._stationControl.Status.StationState != StationState.Running) return false;
            // if a request has been made to skip, we should disallow new skip requests until the track has finished
            return !skipRequestPending;
        }

        private void QueuePlaylistEventHandler(object sender, OrderedListChangedEventArgs e)
        {
            this.Refresh();
        }

        private void HistoryListChangedEventHandler(object sender, EventArgs e)
        {
            // Refresh runs first, then the pending skip is released. Queue changes and status
            // changes never clear the flag.
            this.Refresh();
            this.skipRequestPending = false;
        }

        private void StationControlStatusChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        public void Refresh()
        {
            // The most recent history entry is taken as the one currently playing; an empty
            // history yields null.
            var historyItem = this._historyList.RetrieveItems().LastOrDefault();
            this.CurrentlyPlaying = historyItem == null
                ? null
                : new HistoryItemViewModel(historyItem);
            
            // A null TopItem, meaning nothing is queued, clears UpNext.
            this.UpNext = this._queuePlaylist.TopItem == null
                ? null
                : this._queuePlaylist.TopItem.Item;

            this.IsStationRunning = this._stationControl.Status.StationState == StationState.Running;
        }

        public override void Cleanup()
        {
            if(this._stationControl != null)
            {
                this._stationControl.StatusChanged -= this.StationControlStatusChanged;
            }

            if(this._queuePlaylist != null)
            {
                this._queuePlaylist.Changed -= this.QueuePlaylistEventHandler;
            }

            if(this._historyList != null)
            {
                this._historyList.Changed -= this.HistoryListChangedEventHandler;
            }

            base.Cleanup();
        }
    }
}
