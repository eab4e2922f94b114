/*
 * Drives a general-purpose dialog. The view model listens on the shared Messenger for
 * GeneralDialogMessage, copies the message text, log level and cancel-button visibility into
 * bindable properties, and then sets IsVisible to show the dialog. The OK and Cancel commands both
 * only hide the dialog again, so no choice is reported back to the sender. In design mode no
 * messenger or commands are created, and sample values are shown instead.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using System.Windows;
using System.Windows.Input;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class GeneralDialogViewModel : ViewModelBase
    {
        private readonly Messenger _messenger;
        private bool _isVisible;
        private string _message;
        private LogLevel _logLevelEntry;
        private Visibility _cancelVisibility;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // A change is raised only when the value really differs. If a second message
                // arrives while the dialog is already open, IsVisible raises nothing, but the text
                // and other fields still update.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        public LogLevel LogLevelEntry
        {
            get
            {
                return _logLevelEntry;
            }

            set
            {
                if(_logLevelEntry != value)
                {
                    _logLevelEntry = value;
                    RaisePropertyChanged("LogLevelEntry");
                }
            }
        }

        public Visibility CancelVisibility
        {
            get
            {
                return _cancelVisibility;
            }

            set
            {
                if(_cancelVisibility != value)
                {
                    _cancelVisibility = value;
                    RaisePropertyChanged("CancelVisibility");
                }
            }
        }

        public GeneralDialogViewModel()
        {
            if (!IsInDesignMode)
            {
                OkCommand = new RelayCommand(DoOkCommand, CanOkCommand);
                CancelCommand = new RelayCommand(DoCancelCommand, CanCancelCommand);

                // Resolves the concrete Messenger type through ViewModelContainer, so
                // ViewModelContainer.SetContainer must have run before this constructor.
                _messenger = ViewModelContainer.Resolve<Messenger>();
                _messenger.Register<GeneralDialogMessage>(this, HandleMessage);
            }
            else
            {
                Message = "Hello World!";
                LogLevelEntry = LogLevel.Info;
                CancelVisibility = Visibility.Collapsed;
            }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public bool CanOkCommand()
        {
            // Always true, so the OK button is never disabled. CanCancelCommand behaves the same
            // way.
            var retValue = true;

            return retValue;
        }

        public void DoOkCommand()
        {
            IsVisible = false;
        }

        public bool CanCancelCommand()
        {
            var retValue = true;

            return retValue;
        }

        public void DoCancelCommand()
        {
            IsVisible = false;
        }

        private void HandleMessage(GeneralDialogMessage message)
        {
            Message = message.Message;
            LogLevelEntry = message.LogLevelEntry;
            CancelVisibility = message.CancelVisibility;
            // Set last, so the dialog becomes visible with its new content already in place.
            IsVisible = true;
        }
    }
}
