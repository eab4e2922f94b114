/*
 * Drives an in-app update banner. Outside design mode, the constructor resolves the update service
 * from the container and subscribes to its update-available event. Each event shows the banner and
 * sets the message and the install and ignore button visibilities according to the update's
 * priority. Either command calls the service and then hides the banner. In design mode only a
 * sample message is set, and the commands stay null.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Unity;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class UpdateNotificationViewModel : ViewModelBase
    {
        // Fields
        bool visible;
        string messageDescription;
        Visibility uiNotificationVisibility;
        /// <summary>
        /// Visible is the enum's zero value, so both button visibilities read Visible until an
        /// update event sets them.
        /// </summary>
        Visibility uiElementIgnoreButtonVisibility;
        Visibility uiElementInstallButtonVisibility;

        IApplicationUpdateBase applicationUpdateBase;
        ApplicationUpdatePriority updatePriority;
        /// <summary>
        /// Always true; it is passed to the update manager each time StartUpdateManager runs.
        /// </summary>
        readonly bool useWindowsMessaging = true;

        /// <summary>
        /// Default Constructor Required for Design Time View
        /// </summary>
        public UpdateNotificationViewModel()
        {
            if (!IsInDesignModeStatic)
            {
                // Resolved once here; both commands and the event subscription below depend on
                // this instance.
                applicationUpdateBase = DependencyInjectionContainer.GetContainer().Resolve<IApplicationUpdateBase>();
                // The banner starts hidden and is shown only when an update event arrives.
                UINotificationVisibility = Visibility.Collapsed;
                // This initial value is replaced by the priority of each update event.
                updatePriority = ApplicationUpdatePriority.MandatoryUpdate;


                //Set Commands Here:
                StartUpdateManagerCommand = new RelayCommand(StartUpdateManager);
                IgnoreCurrentUpdateCommand = new RelayCommand(IgnoreUpdate);

                // The handler runs once for each update-available event raised after construction.
                applicationUpdateBase.ApplicationUpdateAvailableEvent += applicationUpdateBase_applicationUpdateAvailableEvent;
            }
            else
            {
                MessageDescription = "A new update is available.";
            }
        }

        /// <summary>
        /// Shows the banner, then chooses buttons and message by priority. For example, an Optional
        /// update with the Download option shows both buttons and the "new update is available"
        /// message. A priority not listed in the switch leaves the buttons and the message as they
        /// were.
        /// </summary>
        void applicationUpdateBase_applicationUpdateAvailableEvent(object sender, ApplicationUpdateEventArgs e)
        {
            NotificationVisible = true;
            updatePriority = e.UpdatePriority;

            switch (updatePriority)
            {
                // With an Optional update, an option other than Download or InstallOnly changes no
                // message, so the previous text stays.
                case ApplicationUpdatePriority.Optional: // we can try not to interrupt the user in this case. ie: (Update since system start)
                    UIElementInstallButtonVisibility = Visibility.Visible;
                    UIElementIgnoreButtonVisibility = Visibility.Visible;
                    switch (e.UpdateOption)
                    {
                        case ApplicationUpdateOption.Download: // This can only be a new update
                            MessageDescription = "A new update is available. ";
                            break;
                        case ApplicationUpdateOption.InstallOnly: // this can only be install
                            MessageDescription = "A new update is downloaded and ready to be installed. ";
                            break;
                    }
                    break;
                // The ignore button is hidden, so installing is the only action the banner offers.
                case ApplicationUpdatePriority.MandatoryUpdate: // this version is below the minimum
                    UIElementIgnoreButtonVisibility = Visibility.Collapsed;
                    UIElementInstallButtonVisibility = Visibility.Visible;
                    MessageDescription = "A mandatory update is available. Install it to go on using the program. ";
                    break;
                // Both buttons are hidden, so the banner stays visible with no command the user
                // can trigger from it.
                case ApplicationUpdatePriority.Critical: // the user has to do something in order to continue:
                    UIElementIgnoreButtonVisibility = Visibility.Collapsed;
                    UIElementInstallButtonVisibility = Visibility.Collapsed;
                    MessageDescription = "A critical update was detected. Some features will be disabled until after the new installation. ";
                    break;
            }
        }

        /// <summary>
        /// Raises no notification under its own name; views see the change through
        /// UINotificationVisibility, which this setter updates.
        /// </summary>
        public bool NotificationVisible
        {
            get {return visible;}
            set
            {
                if (visible != value)
                {
                    visible = value;
                    // true maps to Visible and false to Collapsed, since the banner has no Hidden
                    // state.
                    if (visible)
                        UINotificationVisibility = Visibility.Visible;
                    else
                        UINotificationVisibility = Visibility.Collapsed;
                }
            }
        }

        public string MessageDescription
        {
            get {return messageDescription;}
            set
            {
                // Raises the notification only when the text actually changes, compared by value.
                if (messageDescription != value)
                {
                    messageDescription = value;
                    RaisePropertyChanged("MessageDescription");
                }
            }
        }

        public Visibility UINotificationVisibility
        {
            get {return uiNotificationVisibility;}
            set
            {
                if (uiNotificationVisibility != value)
                {
                    uiNotificationVisibility = value;
                    RaisePropertyChanged("UINotificationVisibility");
                }
            }
        }

        public Visibility UIElementIgnoreButtonVisibility
        {
            get { return uiElementIgnoreButtonVisibility; }
            set
            {
                if (uiElementIgnoreButtonVisibility != value)
                {
                    uiElementIgnoreButtonVisibility = value;
                    RaisePropertyChanged("UIElementIgnoreButtonVisibility");
                }
            }
        }

        public Visibility UIElementInstallButtonVisibility
        {
            get { return uiElementInstallButtonVisibility; }
            set
            {
                if (uiElementInstallButtonVisibility != value)
                {
                    uiElementInstallButtonVisibility = value;
                    RaisePropertyChanged("UIElementInstallButtonVisibility");
                }
            }
        }

        public RelayCommand StartUpdateManagerCommand { get; private set; }

        public RelayCommand IgnoreCurrentUpdateCommand { get; private set; }

        void StartUpdateManager()
        {
            // Always asks the service for the Both option, whatever option the event reported.
            applicationUpdateBase.RunApplicationUpdateManager(ApplicationUpdateOption.Both, useWindowsMessaging);
            // Hidden after the service call returns; if that call throws, the banner stays
            // visible.
            NotificationVisible = false;
        }

        void IgnoreUpdate()
        {
            // Tells the service to skip the version on offer, then hides the banner in the same
            // way as the install path.
            applicationUpdateBase.IgnoreCurrentAvailableVersion();
            NotificationVisible = false;
        }
    }
}
