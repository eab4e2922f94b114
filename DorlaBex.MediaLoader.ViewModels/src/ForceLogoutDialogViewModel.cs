using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// View Model for the Force logout dialog.
    /// </summary>
    public sealed class ForceLogoutDialogViewModel : ViewModelBase
    {
        readonly GalaSoft.MvvmLight.Messaging.Messenger _messenger;
        bool _isVisible;
        string _message;
        LogLevel _logLevelEntry;
        Visibility _cancelVisibility;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Setters raise PropertyChanged only on a real change, so re-sending the same
                // message does not re-trigger bindings.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(() => Message);
                }
            }
        }

        public LogLevel LogLevelEntry
        {
            get { return _logLevelEntry; }
            set
            {
                if (_logLevelEntry != value)
                {
                    _logLevelEntry = value;
                    RaisePropertyChanged(() => LogLevelEntry);
                }
            }
        }

        public Visibility CancelVisibility
        {
            get { return _cancelVisibility; }
            set
            {
                if (_cancelVisibility != value)
                {
                    _cancelVisibility = value;
                    RaisePropertyChanged(() => CancelVisibility);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the ForceLogoutDialogViewModel class.
        /// </summary>
        public ForceLogoutDialogViewModel()
        {
            if (IsInDesignMode == false)
            {
                // Commands and the messenger exist only at run time; in design mode they stay null
                // and sample values feed the designer instead.
                this.OkCommand = new RelayCommand(DoOkCommand, this.CanOkCommand);
                this.CancelCommand = new RelayCommand(DoCancelCommand, this.CanCancelCommand);

                _messenger = ViewModelContainer.Resolve<GalaSoft.MvvmLight.Messaging.Messenger>();

                // A GeneralDialogMessage sent with the ForceLogoutDialogMessage type as its token
                // fills the dialog and shows it, overwriting whatever was displayed before; the
                // general dialog takes the messages sent without it.
                _messenger.Register<GeneralDialogMessage>(this, typeof(ForceLogoutDialogMessage), HandleMessage);
            }
            else
            {
                Message = "Hello World!";
                LogLevelEntry = LogLevel.Info;
                CancelVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Determines whether this instance can click the ok command.
        /// </summary>
        public bool CanOkCommand()
        {
            bool canExecute = true;
            return canExecute;
        }

        /// <summary>
        /// Commands the ok.
        /// </summary>
        public void DoOkCommand()
        {
            // Only OK announces the logout through ForceLogoutDialogMessage; Cancel merely hides
            // the dialog.
            _messenger.Send(new ForceLogoutDialogMessage());
            IsVisible = false;
        }

        /// <summary>
        /// Determines whether this instance can click the cancel command.
        /// </summary>
        public bool CanCancelCommand()
        {
            bool canExecute = true;
            return canExecute;
        }

        /// <summary>
        /// Commands the cancel command.
        /// </summary>
        public void DoCancelCommand()
        {
            IsVisible = false;
        }

        private void HandleMessage(GeneralDialogMessage message)
        {
            Message = message.Message;
            LogLevelEntry = message.LogLevelEntry;
            CancelVisibility = message.CancelVisibility;
            IsVisible = true;
        }
    }
}
