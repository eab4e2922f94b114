using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// View model for the start station state of the quick start wizard.
    /// </summary>
    public sealed class QuickStartWizardStartStationStateViewModel : ViewModelBase
    {
        private IStationControl _stationControl;
        private IMessenger _messenger;

        private bool _isRunning;

        /// <summary>
        /// Set/get if the station is running.
        /// </summary>
        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                RaisePropertyChanged(nameof(IsRunning));
            }
        }

        /// <summary>
        /// Command for starting the station.
        /// </summary>
        public ICommand StartStationCommand { get; private set; }

        #region Ctor

        /// <summary>
        /// Design mode shows the running state and leaves the command null.
        /// </summary>
        public QuickStartWizardStartStationStateViewModel()
        {
            if (IsInDesignMode)
            {
                IsRunning = true;
                return;
            }

            _stationControl = ViewModelContainer.Resolve<IStationControl>();
            _messenger = ViewModelContainer.Resolve<IMessenger>();

            StartStationCommand = new RelayCommand(StartStation);

            IsRunning = false;
        }

        #endregion

        #region Methods - Commands

        /// <summary>
        /// Start the station. Triggered from the Start Station button.
        /// </summary>
        private void StartStation()
        {
            IsRunning = true;
            // The start is asynchronous and its outcome is not awaited. The wizard moves on even
            // if the start later fails.
            _stationControl.AsyncStart();
            SignalStateTransition();
        }

        #endregion

        #region State Event

        /// <summary>
        /// Nothing is detached here, so each click of Start Station sends another completion
        /// message.
        /// </summary>
        private void SignalStateTransition()
        {
            _messenger.Send(new StartStationStateCompleteMessage());
        }

        #endregion
    }
}
