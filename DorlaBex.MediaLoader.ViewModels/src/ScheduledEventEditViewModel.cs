/*
 * Edits one scheduled event in a form that opens when a ScheduledEventMessage arrives and closes
 * on save or cancel. The message handler opens an editable manager from the container, then either
 * retrieves the event or adds a new one, and fills the local date, hour, minute and task rows. The
 * start-date, hour and minute setters write the start back into the event as UTC, while the view
 * works in local time. Save copies the end date and the ordered task rows into the event, saves
 * the manager, broadcasts a refresh token, then disposes the manager and hides the view. The
 * manager and event are only set between the message and save or cancel, and the setters that
 * write to the event need that window.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Callezo.DataStructureExtensions;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    using DorlaBex.MediaLoader.Contracts;

    public class ScheduledEventEditViewModel : ViewModelBase
    {
        Messenger messenger;
        IScheduleAndRotationManager scheduleAndRotationManager;

        public ScheduledEventEditViewModel()
        {
            // In design mode no collections, commands or messenger are created, so those
            // properties stay null.
            if (IsInDesignMode)
            {

            }

            else
            {
                AvailableTasks = new ObservableCollection<ITaskReadOnly>();
                Tasks = new ObservableCollection<TaskItemViewModel>();
                SaveCommand = new RelayCommand(SaveOperation, CanSave);
                CancelCommand = new RelayCommand(CancelOperation);
                // The add, remove and move commands also need ResourcePermissions.CanEdit on top
                // of their own checks; save and cancel are plain RelayCommands.
                AddTaskCommand = new SecureRelayCommand(AddTaskOperation, CanAdd, ResourcePermissions.CanEdit);
                RemoveTaskCommand = new SecureRelayCommand(RemoveTaskOperation, CanRemove, ResourcePermissions.CanEdit);
                MoveUpCommand = new SecureRelayCommand(MoveUpOperation, CanMoveUp, ResourcePermissions.CanEdit);
                MoveDownCommand = new SecureRelayCommand(MoveDownOperation, CanMoveDown, ResourcePermissions.CanEdit);

                messenger = ViewModelContainer.Resolve<Messenger>();
                // Registering for this message is the only path that starts an edit.
                messenger.Register<ScheduledEventMessage>(this, HandleScheduledEventMessage);
            }
        }

        

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand AddTaskCommand { get; private set; }

        public ICommand RemoveTaskCommand { get; private set; }

        public ICommand MoveUpCommand { get; private set; }

        public ICommand MoveDownCommand { get; private set; }

        private bool _isViewVisible;
        public bool IsViewVisible
        {
            get
            {
                return _isViewVisible;
            }
            set
            {
                _isViewVisible = value;
                RaisePropertyChanged("IsViewVisible");
            }
        }

        private IScheduledEvent _scheduledEvent;
        /// <summary>
        /// The fields are assigned directly, not through their setters, so loading an event writes
        /// nothing back into it. The UTC start is shown in local time: a start of 23:30 UTC at a
        /// UTC+2 offset gives hour 1, minute 30 on the next calendar day. A null value leaves the
        /// fields as they were but still raises every notification.
        /// </summary>
        public IScheduledEvent ScheduledEvent 
        { 
            get 
            {
                return _scheduledEvent;
            } 
            set 
            {
                _scheduledEvent = value;

                if (value != null)
                {
                    var localStartDate = value.DateStart.ToLocalTime();
                    _repeatMode = value.RepeatMode;
                    _dateStart = localStartDate.Date;
                    _selectedHour = localStartDate.Hour;
                    _selectedMinute = localStartDate.Minute;
                    _dateEnd = value.DateEnd.HasValue ? value.DateEnd.Value.ToLocalTime().Date : value.DateEnd;
                }

                RaisePropertyChanged("ScheduledEvent"); 
                RaisePropertyChanged("RepeatMode"); 
                RaisePropertyChanged("DateEnd"); 
                RaisePropertyChanged("DateStart"); 
                RaisePropertyChanged("SelectedHour"); 
                RaisePropertyChanged("SelectedMinute"); 
            }
        }

        private ScheduledEventRepeatMode _repeatMode;
        public ScheduledEventRepeatMode RepeatMode
        {
            get
            {
                return _repeatMode;
            }
            set
            {
                if (_repeatMode != value)
                {
                    _repeatMode = value;
                    _scheduledEvent.RepeatMode = RepeatMode;
                    RaisePropertyChanged("RepeatMode");
                    // Re-applying the current start date runs the DateStart setter, so switching
                    // into Month mode snaps the start to that month's last day; in other modes the
                    // value is unchanged and nothing happens.
                    DateStart = this._dateStart;
                }
            }
        }

        private DateTime? _dateEnd;
        public DateTime? DateEnd
        {
            get
            {
                return _dateEnd;
            }
            set
            {
                // A null end means no end date and is kept; an end before the start date is
                // clamped to the start date.
                _dateEnd = value;
                if (_dateEnd.HasValue)
                {
                    if (_dateEnd < _dateStart)
                    {
                        _dateEnd = _dateStart;
                    }
                }
                RaisePropertyChanged("DateEnd");
            }
        }

        private DateTime _dateStart;
        public DateTime DateStart
        {
            get
            {
                return _dateStart;
            }
            set
            {
                //force Month Repeat mode to always set date as the last day of the month ignoring value sent by calendar control
                if (_repeatMode == ScheduledEventRepeatMode.Month)
                {
                    // Month mode replaces the chosen day with the month's last day, so picking the
                    // 10th of a 30-day month gives the 30th.
                    value = new DateTime(value.Year, value.Month, DateTime.DaysInMonth(value.Year, value.Month), 0, 0, 0, DateTimeKind.Utc);
                }

                // The comparison happens after that replacement, so only a real change stores the
                // date part, clamps the end date and rewrites the event's start.
                if (_dateStart != value)
                {
                    _dateStart = value.Date;
                    RaisePropertyChanged("DateStart");
                    //evict end date setting it to start date if not proper


                    if (_dateEnd.HasValue)
                    {
                        if (_dateEnd < _dateStart)
                        {
                            _dateEnd = _dateStart;
                            RaisePropertyChanged("DateEnd");
                        }
                    }
                    // The start is rebuilt from the local date plus the selected hour and minute,
                    // seconds dropped, then converted to UTC.
                    _scheduledEvent.DateStart = new DateTime(_dateStart.Year, _dateStart.Month, _dateStart.Day, this._selectedHour, this._selectedMinute, 0, System.DateTimeKind.Local).ToUniversalTime();
                }
            }
        }

        private int _selectedHour;
        public int SelectedHour
        {
            get
            {
                return _selectedHour;
            }
            set
            {
                _selectedHour = value;
                // The hour and minute setters rebuild the start the same way; an hour outside 0 to
                // 23 or a minute outside 0 to 59 makes the DateTime constructor throw
                // ArgumentOutOfRangeException.
                _scheduledEvent.DateStart = new DateTime(_dateStart.Year, _dateStart.Month, _dateStart.Day, this._selectedHour, this._selectedMinute, 0, System.DateTimeKind.Local).ToUniversalTime();
                
                    RaisePropertyChanged("SelectedHour");
            }
        }

        private int _selectedMinute;
        public int SelectedMinute
        {
            get
            {
                return _selectedMinute;
            }
            set
            {
                _selectedMinute = value;
                _scheduledEvent.DateStart = new DateTime(_dateStart.Year, _dateStart.Month, _dateStart.Day, this._selectedHour, this._selectedMinute, 0, System.DateTimeKind.Local).ToUniversalTime();
                
                    RaisePropertyChanged("SelectedMinute");
            }
        }

        /// <summary>
        /// Every task of the manager, filled on each message.
        /// </summary>
        public ObservableCollection<ITaskReadOnly> AvailableTasks { get; private set; }

        /// <summary>
        /// The ordered rows that replace the event's tasks on save; edits here do not reach the
        /// event before that.
        /// </summary>
        public ObservableCollection<TaskItemViewModel> Tasks { get; private set; }

        private TaskItemViewModel _selectedTask;
        public TaskItemViewModel SelectedTask
        {
            get
            {
                return _selectedTask;
            }
            set
            {
                _selectedTask = value;
                RaisePropertyChanged("SelectedTask");
            }
        }

        private void AddTaskOperation()
        {
            // A new row always starts with the manager's first task, or a null task when the
            // manager has none.
            this.Tasks.Add(new TaskItemViewModel(this.scheduleAndRotationManager.Tasks.FirstOrDefault()));
        }

        private void RemoveTaskOperation()
        {
            this.Tasks.Remove(SelectedTask);
            // After a removal the selection goes to the first row, not to a neighbour of the
            // removed one.
            this.SelectedTask = this.Tasks.FirstOrDefault();
        }

        private void MoveUpOperation()
        {
            // The index is found by walking the rows because ObservableCollection.Move works on
            // positions; CanMoveUp keeps the selection off row 0, so a selection at index 2 moves
            // to index 1.
            var i = 0;

            foreach (var t in this.Tasks)
            {
                if (t == SelectedTask)
                {
                    this.Tasks.Move(i, i - 1);
                    break;
                }

                i++;
            }
        }

        private void MoveDownOperation()
        {
            var i = 0;

            foreach (var t in this.Tasks)
            {
                if (t == SelectedTask)
                {
                    // CanMoveDown keeps the selection off the last row, so i + 1 stays inside the
                    // collection.
                    this.Tasks.Move(i, i + 1);
                    break;
                }

                i++;
            }
        }

        /// <summary>
        /// Both start and end are rebuilt from local date parts with the same selected hour and
        /// minute and converted to UTC; a null end clears the event's end.
        /// </summary>
        private void SetFields()
        {
            this.ScheduledEvent.RepeatMode = this._repeatMode;
            this.ScheduledEvent.DateStart = new DateTime(_dateStart.Year, _dateStart.Month, _dateStart.Day, this.SelectedHour, this.SelectedMinute, 0, System.DateTimeKind.Local).ToUniversalTime();
            if (this._dateEnd.HasValue)
            {
                this.ScheduledEvent.DateEnd = new DateTime(_dateEnd.Value.Year, _dateEnd.Value.Month, _dateEnd.Value.Day, this.SelectedHour, this.SelectedMinute, 0, System.DateTimeKind.Local).ToUniversalTime();
            }
            else
            {
                this.ScheduledEvent.DateEnd = null;
            }
        }

        private void SaveOperation()
        {
            SetFields();

            // Clearing and re-adding makes the order of the rows the event's task order.
            this.ScheduledEvent.ClearTasks();
            foreach (var t in this.Tasks)
            {
                this.ScheduledEvent.AddTask(t.Task);
            }

            this.scheduleAndRotationManager.Save();

            // The collection view model listens on this token and reloads its month.
            this.messenger.Send(string.Empty, "REFRESH_SCHEDULED_EVENTS");

            // This disposes the manager, so it has to come after Save.
            this.ClearViewModel();

            this.IsViewVisible = false;
        }

        private void CancelOperation()
        {
            this.ClearViewModel();

            this.IsViewVisible = false;
        }

        private bool CanAdd()
        {
            // At most 50 rows can be added.
            if (Tasks.Count < 50)
                return true;
            else
                return false;
        }

        private bool CanMoveDown()
        {
            // False with no selection or when the selection is the last row.
            return SelectedTask == null || SelectedTask == this.Tasks.Last() ? false : true;
        }

        private bool CanMoveUp()
        {
            return SelectedTask == null || SelectedTask == this.Tasks.FirstOrDefault() ? false : true;
        }

        private bool CanRemove()
        {
            // Removal needs at least two rows, so at least one task always remains.
            return this.Tasks.Count > 1;
        }

        /// <summary>
        /// The task check reads the event's stored tasks, not the edited rows, which reach the
        /// event only on save; a description is also required and the start must lie between the
        /// two bounds.
        /// </summary>
        private bool CanSave()
        {
            var canSave = false;
            if (ScheduledEvent != null)
            {
                if (!String.IsNullOrEmpty(ScheduledEvent.Description))
                {
                    if (ScheduledEvent.Tasks != null)
                    {
                        if (ScheduledEvent.Tasks.Count() > 0)
                        {
                            if ((DateStart > new DateTime(2012, 1, 1)) && (DateStart < new DateTime(9999, 1, 1)))
                            {
                                canSave = true;
                            }
                        }
                    }
                }
            }

            return canSave;
        }

        private void HandleScheduledEventMessage(ScheduledEventMessage message)
        {
            // Each message opens a new editable manager; an Id retrieves that event, no Id adds a
            // new event holding the manager's first task.
            this.scheduleAndRotationManager = ViewModelContainer
                .Resolve<IScheduleAndRotationManagerReadOnly>()
                .Edit();

            if (message.ScheduledEventId.HasValue)
            {
                this.ScheduledEvent = this.scheduleAndRotationManager.ScheduledEventManager.Retrieve((Guid)message.ScheduledEventId);

                if (this.ScheduledEvent.RepeatMode == ScheduledEventRepeatMode.OnlyOnce)
                {
                    // For a one-off event the end field is filled from the event's stored start
                    // value and passes through the DateEnd clamp.
                    this.DateEnd = this.ScheduledEvent.DateStart;
                }
            }
            else
            {
                this.ScheduledEvent = this.scheduleAndRotationManager.ScheduledEventManager.Add();
                this.ScheduledEvent.AddTask(this.scheduleAndRotationManager.Tasks.FirstOrDefault());
            }

            // These setters also rewrite the event's start from the local date, hour and minute,
            // dropping any seconds.
            this.SelectedHour = this.ScheduledEvent.DateStart.ToLocalTime().Hour;
            this.SelectedMinute = this.ScheduledEvent.DateStart.ToLocalTime().Minute;

            // Both lists are only emptied by ClearViewModel, so a second message before save or
            // cancel appends to the rows already there.
            this.AvailableTasks.AddRange(scheduleAndRotationManager.Tasks);

            this.Tasks.AddRange(this.ScheduledEvent.Tasks.Select(x => new TaskItemViewModel(x)));
            this.SelectedTask = this.Tasks.FirstOrDefault();

            this.IsViewVisible = true;
        }

        private void ClearViewModel()
        {
            // After the manager is disposed and the event is null, the setters that write to the
            // event must not run until the next message.
            this.scheduleAndRotationManager.Dispose();
            this.scheduleAndRotationManager = null;
            this.ScheduledEvent = null;
            this.AvailableTasks.Clear();
            this.Tasks.Clear();
            this.SelectedTask = null;
        }
    }
}
