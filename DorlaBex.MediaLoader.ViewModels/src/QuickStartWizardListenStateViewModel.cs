/*
 * Backs the listen step of the quick-start wizard. Its three help links are read from
 * ApplicationBrand.Current each time they are accessed. One command opens any given link, and
 * another opens the station's listen URL and then broadcasts ListenStateCompleteMessage so that
 * listeners can move the wizard on.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class QuickStartWizardListenStateViewModel : ViewModelBase
    {      
        private IStation _station;

        private IMessenger _messenger;

        public Uri WidgetsLink
        {
            get
            {
                return ApplicationBrand.Current.WidgetsLink;           
            }
        }

        public Uri TipsLink
        {
            get
            {
                return ApplicationBrand.Current.TipsAndTricksResourcesLink;
            }
        }

        public Uri KnowledgeBaseLink
        {
            get
            {
                return ApplicationBrand.Current.KnowledgeBaseLink;
            }
        }

        public ICommand LaunchFlashPlayerCommand { get; private set; }
        public RelayCommand<Uri> LaunchLink { get; private set; }

        public QuickStartWizardListenStateViewModel()
        {
            if (IsInDesignMode)
            {
                // In design mode the station, messenger and both commands stay null.
                return;
            }

            _station = ViewModelContainer.Resolve<IStation>();
            _messenger = ViewModelContainer.Resolve<IMessenger>();

            LaunchFlashPlayerCommand = new RelayCommand(DoLaunchFlashPlayerCommand);
            LaunchLink = new RelayCommand<Uri>(DoLaunchLink);
        }

        private void DoLaunchFlashPlayerCommand()
        {
            // Hands the station's listen URL to Process.Start and, only after that call returns,
            // signals that the step is complete.
            Process.Start(new ProcessStartInfo(_station.ListenUrl.ToString()));
            SignalStateTransition();
        }

        private void DoLaunchLink(Uri uri)
        {
            // Opens a link without signalling a state change, so the wizard stays on this step.
            Process.Start(new ProcessStartInfo(uri.ToString()));
        }

        private void SignalStateTransition()
        {          
            _messenger.Send(new ListenStateCompleteMessage());          
        }
    }
}
