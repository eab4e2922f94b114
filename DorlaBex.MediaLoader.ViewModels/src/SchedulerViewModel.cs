using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines the views for entities related to the Scheduling module and handles user control-type interactions.
    /// </summary>
    public sealed class SchedulerViewModel : ViewModelBase
    {
        /// <summary>
        /// The four visibility fields start at their default, Visible, so every view shows until a
        /// Show method collapses the others; the constructor does this outside design mode.
        /// </summary>
        private Visibility _isSeparationRulesVisible;
        private Visibility _isClockwheelVisible;
        private Visibility _isTasksVisible;
        private Visibility _isScheduledEventsVisible;

        /// <summary>
        /// Primary view for Separation Rules in the system.
        /// </summary>
        public Visibility IsSeparationRulesVisible
        {
            get { return _isSeparationRulesVisible; }
            set
            {
                if (_isSeparationRulesVisible != value)
                {
                    _isSeparationRulesVisible = value;
                    RaisePropertyChanged("IsSeparationRulesVisible");
                }
            }
        }

        /// <summary>
        /// Primary view for the Clockwheel in the system.
        /// </summary>
        public Visibility IsClockwheelVisible
        {
            get { return _isClockwheelVisible; }
            set
            {
                if (_isClockwheelVisible != value)
                {
                    _isClockwheelVisible = value;
                    RaisePropertyChanged("IsClockwheelVisible");
                }
            }
        }

        /// <summary>
        /// Primary view for the taks to run on the system.
        /// </summary>
        public Visibility IsTasksVisible
        {
            get { return _isTasksVisible; }
            set
            {
                if (_isTasksVisible != value)
                {
                    _isTasksVisible = value;
                    RaisePropertyChanged("IsTasksVisible");
                }
            }
        }

        /// <summary>
        /// Primary view for the ScheduledEvents on the system.
        /// </summary>
        public Visibility IsScheduledEventsVisible
        {
            get { return _isScheduledEventsVisible; }
            set
            {
                // Unlike the other visibility setters this one raises PropertyChanged on every
                // assignment, even when the value is unchanged.
                _isScheduledEventsVisible = value;
                RaisePropertyChanged("IsScheduledEventsVisible");
            }
        }

        /// <summary>
        /// Clockwheel ViewModel read-only collection
        /// </summary>
        public ClockwheelReadOnlyCollectionViewModel Clockwheels { get; private set; }

        /// <summary>
        /// Rule Separation ViewModel read-only collection
        /// </summary>
        public SeparationRuleReadOnlyCollectionViewModel SeparationRules { get; private set; }

        /// <summary>
        /// Task ViewModel read-only collection
        /// </summary>
        public TaskReadOnlyCollectionViewModel Tasks { get; private set; }

        /// <summary>
        /// Scheduled Event ViewModel read-only collection
        /// </summary>
        public ScheduledEventReadOnlyCollectionViewModel ScheduledEvents { get; private set; }

        /// <summary>
        /// Indicates whether the active play block is locked or not.
        /// </summary>
        public bool IsActivePlayBlockLocked
        {
            // Reads the lock state straight from the command; nothing raises PropertyChanged for
            // this property, so bindings only see the value current when they read it.
            get { return ActivePlayBlockCommand.IsLocked; }
        }

        /// <summary>
        /// Command for displaying the separation rules view
        /// </summary>
        public ICommand ShowSeparationRulesCommand { get; private set; }

        /// <summary>
        /// Command for displaying the clockwheels view
        /// </summary>
        public ICommand ShowClockwheelsCommand { get; private set; }

        /// <summary>
        /// Command for displaying the (scheduled) tasks view
        /// </summary>
        public ICommand ShowTasksCommand { get; private set; }

        /// <summary>
        /// Command for displaying the scheduled events view
        /// </summary>
        public ICommand ShowScheduledEventsCommand { get; private set; }

        /// <summary>
        /// Command for opening the default web browser to the Media Loader Web interface site
        /// </summary>
        public ICommand OpenWebUiCommand { get; private set; }

        /// <summary>
        /// Command for Play Block operations.
        /// </summary>
        public SecureRelayCommand ActivePlayBlockCommand { get; private set; }


        /// <summary>
        /// Initializes a new instance of the SchedulerViewModel class.
        /// </summary>
        public SchedulerViewModel()
        {
            // Set the commands
            ShowSeparationRulesCommand = new RelayCommand(DoShowSeparationRules);
            ShowClockwheelsCommand = new RelayCommand(DoShowClockwheels);
            ShowTasksCommand = new RelayCommand(DoShowTasks);
            ShowScheduledEventsCommand = new RelayCommand(DoShowScheduledEvents);
            OpenWebUiCommand = new RelayCommand(DoOpenWebUi);
            // The command exists to carry the PlayBlockRead permission check for the view; its
            // action is an empty lambda and no CanExecute delegate is supplied.
            ActivePlayBlockCommand = new SecureRelayCommand(() => DoNothing(), null, ResourcePermissions.PlayBlockRead);// Passing DoNothing since this command doesn't do anything from the viewmodel.

            // Set the viewmodel portions
            Clockwheels = new ClockwheelReadOnlyCollectionViewModel();
            SeparationRules = new SeparationRuleReadOnlyCollectionViewModel();            
            Tasks = new TaskReadOnlyCollectionViewModel();
            ScheduledEvents = new ScheduledEventReadOnlyCollectionViewModel();

            //Set the UI views
            if (IsInDesignMode)
            {
                // The designer shows three panels at once so each can be laid out; the scheduled
                // events panel keeps its default value.
                IsSeparationRulesVisible = Visibility.Visible;
                IsClockwheelVisible = Visibility.Visible;
                IsTasksVisible = Visibility.Visible;
            }
            else
            {
                // At run time the clockwheel view is the starting screen and the other three are
                // collapsed.
                DoShowClockwheels();   
            }
        }

        /// <summary>
        /// Shows the Separation Rule view and hides all others.
        /// </summary>
        private void DoShowSeparationRules()
        {
            // Each Show method sets all four flags so that exactly one view is Visible afterwards;
            // a new view needs a flag here and in every other Show method.
            IsSeparationRulesVisible = Visibility.Visible;
            IsClockwheelVisible = Visibility.Collapsed;
            IsScheduledEventsVisible = Visibility.Collapsed;
            IsTasksVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the Clockwheel view and hides all others.
        /// </summary>
        private void DoShowClockwheels()
        {
            IsSeparationRulesVisible = Visibility.Collapsed;
            IsClockwheelVisible = Visibility.Visible;
            IsScheduledEventsVisible = Visibility.Collapsed;
            IsTasksVisible = Visibility.Collapsed;
            
        }

        /// <summary>
        /// Shows the Tasks view and hides all others.
        /// </summary>
        private void DoShowTasks()
        {
            IsSeparationRulesVisible = Visibility.Collapsed;
            IsClockwheelVisible = Visibility.Collapsed;
            IsScheduledEventsVisible = Visibility.Collapsed;
            IsTasksVisible = Visibility.Visible;
        }
        
        /// <summary>
        /// Shows the scheduled events view and hides all others.
        /// </summary>
        private void DoShowScheduledEvents()
        {
            IsSeparationRulesVisible = Visibility.Collapsed;
            IsClockwheelVisible = Visibility.Collapsed;
            IsTasksVisible = Visibility.Collapsed;
            IsScheduledEventsVisible = Visibility.Visible;
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        private void DoNothing()
        {
        }

        /// <summary>
        /// Opens the default web browser to the Media Loader Web interface site
        /// </summary>
        private void DoOpenWebUi()
        {
            // The link is handed to the shell, which opens it with the default browser for that
            // URL scheme.
            Process.Start(new ProcessStartInfo(ApplicationBrand.Current.WebUiLink.ToString()));
        }
    }
}
