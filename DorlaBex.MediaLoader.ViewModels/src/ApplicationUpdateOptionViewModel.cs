/*
 * View model for choosing how application updates are handled: notify only, download and notify,
 * or download and install. Three boolean properties share one `updateOption` field, so each
 * reports true only while its own value is selected. The choice stays local until
 * `SaveUpdateOption` writes it to an `IApplicationUpdateBase` resolved from the dependency
 * injection container, after which a "saved" label is shown. Any later change of selection hides
 * the label again.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;
using Unity;
using GalaSoft.MvvmLight.Messaging;
using System.Runtime.CompilerServices;


namespace DorlaBex.MediaLoader.ViewModels
{
	public sealed class ApplicationUpdateOptionViewModel : ViewModelBase
	{
        private IApplicationUpdateBase applicationUpdater;

        /// <summary>
        /// Resolved lazily on first use and then cached. In design mode it returns null without
        /// touching the container.
        /// </summary>
        private IApplicationUpdateBase ApplicationUpdater
        {
            get
            {
                if (IsInDesignMode)
                {
                    return null;
                }

                if (applicationUpdater == null)
                {
                    applicationUpdater = DependencyInjectionContainer.GetContainer().Resolve<IApplicationUpdateBase>();
                }

                return applicationUpdater;
            }
        }

        private ApplicationUpdateOption updateOption;
        private bool settingsSavedLabelVisibility;
        public bool IsSettingSaved
        {
            get
            {
                return settingsSavedLabelVisibility;
            }
            set
            {
                // Only `SavedLabelVisibility` raises change notification; this flag raises none
                // itself. False maps to Hidden, which keeps the label's layout space.
                settingsSavedLabelVisibility = value;                
                if (settingsSavedLabelVisibility)
                {
                    SavedLabelVisibility = Visibility.Visible;
                }
                else
                {
                    SavedLabelVisibility = Visibility.Hidden;
                }
            }
        }
        public ApplicationUpdateOptionViewModel()
        {
            if (IsInDesignMode)
            {
                // The designer gets a fixed value because the updater is null in design mode.
                updateOption = ApplicationUpdateOption.NotifyOnly;
            }
            else
            {
                updateOption = ApplicationUpdater.UpdateOption;                
            }

            SaveUpdateOption = new RelayCommand(SaveSelectedUpdateOption);
            // Needed so the label starts hidden: the `Visibility` field's default is `Visible`, so
            // without this call the saved label would show on open.
            IsSettingSaved = false;
        }

        private Visibility savedLabelVisibility;
        public Visibility SavedLabelVisibility
        {
            get
            {
                return savedLabelVisibility;
            }
            set
            {
                if (savedLabelVisibility != value)
                {
                    savedLabelVisibility = value;
                    RaisePropertyChanged("SavedLabelVisibility");                 
                }
            }
        }

        public bool IsNotifyOnlyChecked
        {
            get
            {
                if (updateOption == ApplicationUpdateOption.NotifyOnly)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // A false value, as when another option is chosen, leaves `updateOption`
                // unchanged. Either way the saved label is hidden, because the shown choice may
                // now differ from the saved one.
                if (value)
                {
                    updateOption = ApplicationUpdateOption.NotifyOnly;
                }
                IsSettingSaved = false;
                RaisePropertyChanged("IsNotifyOnlyChecked");
            }
        }

        public bool IsDownloadAndNotifyChecked
        {
            get
            {
                if (updateOption == ApplicationUpdateOption.DownloadAndNotify)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // Same pattern as `IsNotifyOnlyChecked`: only true changes the option, and any set
                // clears the saved flag.
                if (value)
                {
                    updateOption = ApplicationUpdateOption.DownloadAndNotify;
                }
                IsSettingSaved = false;
                RaisePropertyChanged("IsDownloadAndNotifyChecked");
            }
        }

        public bool IsDownloadAndInstallChecked
        {
            get
            {
                if (updateOption == ApplicationUpdateOption.DownloadAndInstall)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // Same pattern: only true selects DownloadAndInstall, and any set clears the saved
                // flag.
                if (value)
                {
                    updateOption = ApplicationUpdateOption.DownloadAndInstall;
                }
                IsSettingSaved = false;
                RaisePropertyChanged("IsDownloadAndInstallChecked");
            }
        }

        public RelayCommand SaveUpdateOption { get; private set; }

        private void SaveSelectedUpdateOption()
        {
            // Only here does the choice reach the updater; the label is shown after the write.
            ApplicationUpdater.UpdateOption = updateOption; 
            IsSettingSaved = true;
        }
	}
}
