/*
 * Presents the schedule manager's clockwheels as a bindable list with a selection, an active
 * clockwheel and a failover switch, and turns user commands into manager edits or messenger
 * messages. The constructor resolves the manager, messenger and UI dispatcher, copies the
 * manager's current clockwheels into Clockwheels and subscribes to two manager events. Set-change
 * events are posted to the UI dispatcher and applied to Clockwheels as adds or removes, so the
 * list follows the manager rather than being reloaded. Create and Edit only send messages for an
 * editor to act on, while Remove opens an edit session on the manager and saves it directly.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using Unity;
using System.Globalization;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ClockwheelReadOnlyCollectionViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Name matched, ignoring case, when ActiveClockwheel is set to null.
        /// </summary>
        private const string DEFAULT = "Default";

        private const string CLOCKWHEELS = "Clockwheels";

        /// <summary>
        /// Prefix for generated names; NewValidName appends a space and a counter to it.
        /// </summary>
        private const string NEW_CLOCKWHEEL = "New Playblock";

        /// <summary>
        /// Property name both raised by this view model and compared against the manager's own
        /// PropertyChanged events.
        /// </summary>
        private const string ACTIVE_CLOCKWHEEL_PROPERTY = "ActiveClockwheel";

        #endregion

        #region Fields

        /// <summary>
        /// Holds the clockwheels, the active clockwheel and the failover flag; ActiveClockwheel and
        /// EnableFailoverLogic read and write straight through to it.
        /// </summary>
        private IScheduleAndRotationManagerReadOnly _scheduleAndRotationManagerReadOnly;

        private IClockwheelReadOnly _selectedItem;

        private Messenger _messenger;

        /// <summary>
        /// Dispatcher onto which every set-change update to Clockwheels is posted.
        /// </summary>
        private Dispatcher _mainUIDispatcher;
        
        #endregion

        #region Command

        public SecureRelayCommand CreateCommand { get; private set; }

        public SecureRelayCommand EditCommand { get; private set; }

        public SecureRelayCommand RemoveCommand { get; private set; }

        public SecureRelayCommand FailOverLogicCommand { get; private set; }
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Copy of the manager's list taken at construction and afterwards changed only by the add
        /// and remove helpers driven by ClockwheelSetChanged.
        /// </summary>
        public ObservableCollection<IClockwheelReadOnly> Clockwheels { get; private set; }

        public IClockwheelReadOnly SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public IClockwheelReadOnly ActiveClockwheel
        {
            get
            {
                return _scheduleAndRotationManagerReadOnly.ActiveClockwheel;
            }
            set
            {
                // Resolves the value against the manager's own list rather than storing it as
                // given: null picks the clockwheel whose name equals Default ignoring case,
                // otherwise the one with the same ClockwheelId. If nothing matches, null is
                // stored. E.g. setting null when the list holds "DEFAULT" and "Morning" makes
                // "DEFAULT" active.
                IClockwheelReadOnly active = value == null ? (from clockwheel in _scheduleAndRotationManagerReadOnly.Clockwheels where clockwheel.Name.ToUpperInvariant() == DEFAULT.ToUpperInvariant() select clockwheel).FirstOrDefault() : (from x in _scheduleAndRotationManagerReadOnly.Clockwheels where x.ClockwheelId.Equals(value.ClockwheelId) select x).FirstOrDefault();
                _scheduleAndRotationManagerReadOnly.ActiveClockwheel = active;
                RaisePropertyChanged(ACTIVE_CLOCKWHEEL_PROPERTY);
            }
        }

        public bool EnableFailoverLogic
        {
            get
            {
                return _scheduleAndRotationManagerReadOnly.EnableFailoverLogic;
            }
            set
            {
                _scheduleAndRotationManagerReadOnly.EnableFailoverLogic = value;
                RaisePropertyChanged("EnableFailoverLogic");
            }
        }
       
        #endregion

        #region Constructor

        public ClockwheelReadOnlyCollectionViewModel()
        {
            // In the designer nothing is resolved, so the commands, Clockwheels and the manager
            // stay null.
            if (IsInDesignMode)
            {
                return;
            }

            // All four commands pass no can-execute predicate and require System_Full_Access.
            this.CreateCommand = new SecureRelayCommand(() => this.DoCreateCommand(), null, ResourcePermissions.System_Full_Access);
            this.EditCommand = new SecureRelayCommand(() => this.DoEditCommand(), null, ResourcePermissions.System_Full_Access);
            this.RemoveCommand = new SecureRelayCommand(() => this.DoRemoveCommand(), null, ResourcePermissions.System_Full_Access);
            // Runs DoNothing, so invoking it changes no state.
            this.FailOverLogicCommand = new SecureRelayCommand(() => this.DoNothing(), null, ResourcePermissions.System_Full_Access);
            
            this._scheduleAndRotationManagerReadOnly = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>();
            this._scheduleAndRotationManagerReadOnly.ClockwheelSetChanged += (sender, e) => this._scheduleAndRotationManagerReadOnly_ClockwheelSetChanged(sender, e);
            _mainUIDispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
            this._scheduleAndRotationManagerReadOnly.PropertyChanged += ScheduleAndRotationManagerReadOnly_PropertyChanged;
            this._messenger = ViewModelContainer.Resolve<Messenger>();
            
            this.Clockwheels = new ObservableCollection<IClockwheelReadOnly>(_scheduleAndRotationManagerReadOnly.Clockwheels);
            // Selects the first clockwheel, or null when the manager has none.
            this.SelectedItem = this.Clockwheels.FirstOrDefault();
        }
        
        #endregion

        #region Event Handlers

        void ScheduleAndRotationManagerReadOnly_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ActiveClockwheel is forwarded, by ordinal comparison, so bindings re-read its
            // getter when the manager changes it; other manager properties are not relayed.
            if (e.PropertyName.Equals(ACTIVE_CLOCKWHEEL_PROPERTY, StringComparison.Ordinal))
            {
                RaisePropertyChanged(ACTIVE_CLOCKWHEEL_PROPERTY);
            }
        }

        private void _scheduleAndRotationManagerReadOnly_ClockwheelSetChanged(object sender, DorlaBex.MediaLoader.Contracts.SetChangedEventArgs<IClockwheelReadOnly> e)
        {
            this.UpdateClockwheelsCollection(e);
        }

        #endregion

        #region Helper Methods (private)

        private void DoCreateCommand()
        {
            // Create adds nothing itself; it picks an unused name and hands it to the editor
            // through the messenger.
            string newName = ClockwheelReadOnlyCollectionViewModel.NewValidName(_scheduleAndRotationManagerReadOnly);
            SendCreateMessageToEditView(newName);
        }

        /// <summary>
        /// Does nothing when SelectedItem is null.
        /// </summary>
        private void DoEditCommand()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            bool found = this._scheduleAndRotationManagerReadOnly.Clockwheels.Any(x => x.ClockwheelId == this.SelectedItem.ClockwheelId);
            
            if (found == false)
            {
                //this can happen if selected item in list is renamed/edited and then
                //changes are rejected by selecting to EDIT while the selected item is still active in the list
                //selected: "test" > rename to "Test" > Edit > Cancel > Edit
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Clockwheel {0} not found on DoEdit Command", this.SelectedItem.ClockwheelId));
            }

            this.SendEditMessageToEditView(this.SelectedItem.ClockwheelId);
        }

        private void DoRemoveCommand()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            // The edit session is disposed by the using block; this method never touches
            // Clockwheels, which changes only if the manager raises ClockwheelSetChanged.
            using (IScheduleAndRotationManager clockwheelManager = this._scheduleAndRotationManagerReadOnly.Edit())
            {
                IClockwheel clockwheelToRemove = clockwheelManager.ClockwheelManager.Retrieve(this.SelectedItem.ClockwheelId);
                // A clockwheel the session cannot retrieve is skipped without any message.
                if (clockwheelToRemove != null)
                {
                    try
                    {
                        clockwheelManager.ClockwheelManager.Remove(clockwheelToRemove);
                        clockwheelManager.Save();
                    }
                    catch (InvalidOperationException err)
                    {
                        // Only an InvalidOperationException from Remove or Save is shown to the
                        // user; other exceptions leave the command.
                        MessageBox.Show(err.Message, "Remove Denied", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        private void DoNothing()
        {
        }
        
        /// <summary>
        /// Tries "New Playblock 0", "New Playblock 1" and so on until a name matches no existing
        /// clockwheel exactly, case-sensitively. E.g. with 0 and 1 taken, n reaches 2 and "New
        /// Playblock 2" is returned. The loop ends only by finding a free name.
        /// </summary>
        private static string NewValidName(IScheduleAndRotationManagerReadOnly readonlyScheduleManager)
        {
            string result = string.Empty;
            string newString = string.Empty;
            int n = 0;
            do
            {
                newString = string.Format(CultureInfo.CurrentCulture, "{0} {1}", NEW_CLOCKWHEEL, n);
                if (readonlyScheduleManager.Clockwheels.Where(j => j.Name == newString).Count() == 0)
                {
                    result = newString;
                    break;
                }
                n++;
            }
            while (true);

            return result;
        }

        private void SendEditMessageToEditView(Guid clockwheelId)
        {
            ClockwheelEditMessage msg = new ClockwheelEditMessage(clockwheelId);
            this._messenger.Send<ClockwheelEditMessage>(msg);
        }

        private void SendCreateMessageToEditView(string clockwheelName)
        {
            ClockwheelCreateMessage msg = new ClockwheelCreateMessage(clockwheelName);
            this._messenger.Send<ClockwheelCreateMessage>(msg);
        }

        private void UpdateClockwheelsCollection(SetChangedEventArgs<IClockwheelReadOnly> actions)
        {
            // Posts two separate dispatcher operations, add then remove; each checks the event's
            // Action and does nothing unless it matches, so one event changes the list in at most
            // one direction.
            _mainUIDispatcher.BeginInvoke(
                (Action<SetChangedEventArgs<IClockwheelReadOnly>>)delegate(SetChangedEventArgs<IClockwheelReadOnly> a)
                {
                    this.AddAddedClockwheelsToClockwheelsCollection(a);
                },
                actions );
            _mainUIDispatcher.BeginInvoke(
                (Action<SetChangedEventArgs<IClockwheelReadOnly>>)delegate(SetChangedEventArgs<IClockwheelReadOnly> a)
                {
                    this.RemoveRemovedClockwheelsFromClockwheelsCollection(a);
                },
                actions);
        }

        private void RemoveRemovedClockwheelsFromClockwheelsCollection(SetChangedEventArgs<IClockwheelReadOnly> actions)
        {
            if(actions.Action == SetChangedAction.Remove)
            {
                foreach(var item in actions.ChangedItems)
                {
                    // Uses the item's equality with the instance in the list; an item that is not
                    // present leaves the list unchanged.
                    this.Clockwheels.Remove(item);
                }
            }
        }

        private void AddAddedClockwheelsToClockwheelsCollection(SetChangedEventArgs<IClockwheelReadOnly> actions)
        {
            if (actions.Action == SetChangedAction.Add)
            {
                foreach (var item in actions.ChangedItems)
                {
                    // Added items are appended at the end, whatever their position in the
                    // manager's set.
                    this.Clockwheels.Add(item);
                }
            }
        }

        #endregion
    }
}
