/*
 * Exposes start-up progress to the view and reports initialization failures. The constructor
 * resolves the messenger and the progress source registered under the name "LoadingProgress". It
 * wraps that source with the dispatcher in a ProgressExtendedViewModel, then subscribes to
 * ApplicationInitializationExceptionMessage, so any such message sent afterwards shows an error
 * box.
 */
using System;
using System.Windows;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using System.Windows.Threading;
using System.Globalization;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class LoadingProgressViewModel : ViewModelBase
    {
        IMessenger _messenger;

        private ProgressExtendedViewModel _progressViewModel;

        public ProgressExtendedViewModel Progress { get { return _progressViewModel; } }

        public LoadingProgressViewModel()
        {
            // In the designer nothing is resolved or registered, so Progress stays null.
            if (IsInDesignMode) return;

            _messenger = ViewModelContainer.Resolve<IMessenger>();

            var initializeProgress = ViewModelContainer.Resolve<INotifiableProgressExtended>("LoadingProgress");
            _progressViewModel = new ProgressExtendedViewModel(ViewModelContainer.Resolve<Dispatcher>(), initializeProgress);

            _messenger.Register<ApplicationInitializationExceptionMessage>(this, HandleExceptionMessage);
        }

        private void HandleExceptionMessage(ApplicationInitializationExceptionMessage exceptionMessage)
        {

            // Only the exception's Message is shown, formatted with the current culture; inner
            // exceptions and the stack trace are not displayed.
            MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Error Initializing Application: {0}", exceptionMessage.InitializationException.Message),
                                                                                                       "Initialization Error",
                                                                                                       MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
