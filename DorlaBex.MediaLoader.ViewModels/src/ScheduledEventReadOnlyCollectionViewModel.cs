/*
 * Lists the scheduled event occurrences of one selected month, one row for each event on each
 * local day it falls on, sorted by instance date through a CollectionViewSource. The read-only
 * manager supplies the events; a month or year change, a REFRESH_SCHEDULED_EVENTS message or a
 * successful remove reloads the whole list, while the manager's set-changed event adds or removes
 * rows on the UI thread. Create and edit only send a ScheduledEventMessage, without or with an Id,
 * for the edit view model to act on. Remove opens a short-lived editable manager, deletes, saves
 * and reloads.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    using Callezo.DataStructureExtensions;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;

    using global::MediaLoader.Model;

    using DorlaBex.MediaLoader.Contracts;
    using Unity;

    public sealed class ScheduledEventReadOnlyCollectionViewModel : ViewModelBase
    {
        IScheduleAndRotationManagerReadOnly scheduleAndRotationManagerReadOnly;
        Messenger messenger;
        Month selectedMonth;
        int selectedYear;

        public SecureRelayCommand CreateCommand { get; private set; }

        public SecureRelayCommand<ScheduledEventReadOnlyViewModel> EditCommand { get; private set; }

        public SecureRelayCommand<ScheduledEventReadOnlyViewModel> RemoveCommand { get; private set; }

        public SecureRelayCommand<ScheduledEventReadOnlyViewModel> EditWithCheckCommand { get; private set; }

        public SecureRelayCommand<ScheduledEventReadOnlyViewModel> RemoveWithCheckCommand { get; private set; }

        /// <summary>
        /// Created on first read, so the ScheduledEvents setter can assign its Source at any time.
        /// </summary>
        private CollectionViewSource _scheduledEventCollectionView;
        public CollectionViewSource ScheduledEventCollectionView
        {
            get
            {
                if (this._scheduledEventCollectionView == null)
                {
                    this._scheduledEventCollectionView = new CollectionViewSource();
                }
                return this._scheduledEventCollectionView;
            }
        }

        private ObservableCollection<ScheduledEventReadOnlyViewModel> _scheduledEvents;
        public ObservableCollection<ScheduledEventReadOnlyViewModel> ScheduledEvents
        {
            get
            {
                return this._scheduledEvents;
            }
            private set
            {
                this._scheduledEvents = value;
                // The sort by InstanceDate is set again each time the collection is replaced, so
                // rows stay in date order whatever order they are added in.
                this.ScheduledEventCollectionView.Source = this._scheduledEvents;
                if (this._scheduledEvents != null)
                {
                    this.ScheduledEventCollectionView.SortDescriptions.Clear();
                    this.ScheduledEventCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("InstanceDate", System.ComponentModel.ListSortDirection.Ascending));
                }
            }
        }

        private ScheduledEventReadOnlyViewModel _selectedItem;
        public ScheduledEventReadOnlyViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                this._selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public Month SelectedMonth
        {
            get
            {
                return selectedMonth;
            }
            set
            {
                // The reload runs before the notification; while ScheduledEvents is still null the
                // reload does nothing.
                if (selectedMonth != value)
                {
                    selectedMonth = value;
                    ChangeScheduledPeriodOperation();
                    RaisePropertyChanged("SelectedMonth");
                }
            }
        }

        public int SelectedYear
        {
            get
            {
                return selectedYear;
            }
            set
            {
                if (selectedYear != value)
                {
                    selectedYear = value;
                    ChangeScheduledPeriodOperation();
                    RaisePropertyChanged("SelectedYear");
                }
            }
        }

        public ScheduledEventReadOnlyCollectionViewModel()
        {
            if (IsInDesignMode)
            {
                
            }
            else
            {
                // retriever READ ONLY
                scheduleAndRotationManagerReadOnly = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>();

                // Month and year are set before ScheduledEvents exists, so their reloads are
                // skipped and the first load happens just below.
                this.SelectedMonth = (Month) DateTime.Now.Month;
                this.SelectedYear = DateTime.Now.Year;

                var scheduledEvents = scheduleAndRotationManagerReadOnly.RetrieveScheduledEventsForPeriod(RangeStart, RangeEnd).ToList();

                ScheduledEvents = new ObservableCollection<ScheduledEventReadOnlyViewModel>(UpdateScheduledEventsForPeriod(scheduledEvents));

                SelectedItem = ScheduledEvents.FirstOrDefault();

                messenger = DependencyInjectionContainer.GetContainer().Resolve<Messenger>();

                // The refresh token reloads the whole month, the same as a period change.
                messenger.Register<string>(this, "REFRESH_SCHEDULED_EVENTS", message => ChangeScheduledPeriodOperation());

                // Set changes are applied to the existing rows instead of reloading them.
                scheduleAndRotationManagerReadOnly.ScheduledEventSetChanged += ScheduleAndRotationManagerReadOnlyScheduledEventSetChangedEventHandler;

                // These three commands pass no can-execute check, so only the permission gates
                // them; the WithCheck variants add CanEdit or CanDelete.
                CreateCommand = new SecureRelayCommand(CreateOperation, null, ResourcePermissions.CanEdit);

                EditCommand = new SecureRelayCommand<ScheduledEventReadOnlyViewModel>(EditOperation, null, ResourcePermissions.CanEdit);

                RemoveCommand = new SecureRelayCommand<ScheduledEventReadOnlyViewModel>(RemoveOperation, null, ResourcePermissions.CanEdit);

                EditWithCheckCommand = new SecureRelayCommand<ScheduledEventReadOnlyViewModel>(EditOperation, CanEdit, ResourcePermissions.CanEdit);

                RemoveWithCheckCommand = new SecureRelayCommand<ScheduledEventReadOnlyViewModel>(RemoveOperation, CanDelete, ResourcePermissions.CanEdit);
            }
        }

        private void CreateOperation()
        {
            SendMessage(null);
        }

        private void EditOperation(ScheduledEventReadOnlyViewModel scheduledEventReadOnlyViewModel)
        {
            if (scheduledEventReadOnlyViewModel != null)
            {
                // The event must still be in the manager's set; otherwise an
                // InvalidOperationException naming its description is thrown instead of sending a
                // message.
                var found = scheduleAndRotationManagerReadOnly.ScheduledEvents.Any(x => x.ScheduledEventId == scheduledEventReadOnlyViewModel.ScheduledEventReadOnly.ScheduledEventId);
                if (found)
                {
                    SendMessage(scheduledEventReadOnlyViewModel.ScheduledEventReadOnly.ScheduledEventId);
                }
                else
                {
                    throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "ScheduledEvent {0} not found on EditCommand", scheduledEventReadOnlyViewModel.ScheduledEventReadOnly.Description));
                }
            }
        }

        private void RemoveOperation(ScheduledEventReadOnlyViewModel scheduledEventReadOnlyViewModel)
        {
            if (scheduledEventReadOnlyViewModel.ScheduledEventReadOnly != null)
            {
                // The editable manager is disposed on leaving the using block; an
                // InvalidOperationException from remove or save is shown in a message box and no
                // reload happens.
                using (IScheduleAndRotationManager scheduleAndRotationManager = scheduleAndRotationManagerReadOnly.Edit())
                {
                    var scheduledEvent = scheduleAndRotationManager.ScheduledEventManager.Retrieve(scheduledEventReadOnlyViewModel.ScheduledEventReadOnly.ScheduledEventId );
                    if (scheduledEvent != null)
                    {
                        try
                        {
                            scheduleAndRotationManager.ScheduledEventManager.Remove(scheduledEvent.ScheduledEventId, SeriesSplitMode.SeriesDeleteOnly);
                            scheduleAndRotationManager.Save();
                            ChangeScheduledPeriodOperation();
                        }
                        catch (InvalidOperationException x)
                        {
                            MessageBox.Show(x.Message, "Remove Denied", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }
            }
        }

        private void ChangeScheduledPeriodOperation()
        {
            if (ScheduledEvents != null)
            {
                ScheduledEvents.Clear();

                // Clearing and refilling the same collection keeps the CollectionViewSource and
                // its sort in place.
                var scheduledEvents = scheduleAndRotationManagerReadOnly.RetrieveScheduledEventsForPeriod(RangeStart, RangeEnd).ToList();

                ScheduledEvents.AddRange(UpdateScheduledEventsForPeriod(scheduledEvents));
            }
        }

        private bool ContainsPickTrackTask(ScheduledEventReadOnlyViewModel scheduledEvent)
        {
            if (scheduledEvent == null || scheduledEvent.ScheduledEventReadOnly == null) return false;
            // Any task whose description begins with "Pick track" counts.
            return scheduledEvent.ScheduledEventReadOnly.Tasks.Where(i => i.Description.StartsWith("Pick track")).Count() > 0;
        }

        private bool CanDelete(ScheduledEventReadOnlyViewModel scheduledEventReadOnlyViewModel)
        {
            var canDelete = true;
            // CanDelete and CanEdit check SelectedItem, not the command parameter, and refuse when
            // nothing is selected or it holds a pick-track task.
            if ((SelectedItem == null) || (ContainsPickTrackTask(SelectedItem) == true))
            {
                canDelete = false;
            }
            return canDelete;
        }

        private bool CanEdit(ScheduledEventReadOnlyViewModel scheduledEventReadOnlyViewModel)
        {
            var canEdit = true;
            if ((SelectedItem == null) || (ContainsPickTrackTask(SelectedItem) == true))
            {
                canEdit = false;
            }
            return canEdit;
        }

        private void ScheduleAndRotationManagerReadOnlyScheduledEventSetChangedEventHandler(object sender, SetChangedEventArgs<IScheduledEventReadOnly> e)
        {
            Action<SetChangedEventArgs<IScheduledEventReadOnly>> action = this.HandleScheduledEventsChanged;
            // Invoke runs the handler synchronously on the UI thread, where the bound
            // ObservableCollection must be changed.
            Application.Current.Dispatcher.Invoke(action, e);
        }

        private DateTime RangeStart
        {
            // Local midnight of the month's first day in UTC; at a UTC+1 offset that is 23:00 UTC
            // on the previous day.
            get { return new DateTime(SelectedYear, (int)SelectedMonth, 1, 0, 0, 0, DateTimeKind.Local).ToUniversalTime(); }
        }

        private DateTime RangeEnd
        {
            get
            {
                // The last second of the month's last local day, in UTC, also in a month with a
                // daylight saving change; the final fraction of a second is not covered.
                return RangeStart.ToLocalTime().AddMonths(1).ToUniversalTime().AddSeconds(-1);
            }
        }

        /// <summary>
        /// Walks the month day by day, each window running from local midnight to one second before
        /// the next local midnight, in UTC. An event that falls on several days yields one row per
        /// day, each carrying that day's start, so a daily event in a 30-day month gives 30 rows.
        /// </summary>
        private IEnumerable<ScheduledEventReadOnlyViewModel> UpdateScheduledEventsForPeriod(List<IScheduledEventReadOnly> scheduledEvents)
        {
            List<ScheduledEventReadOnlyViewModel> eventsForPeriod = new List<ScheduledEventReadOnlyViewModel>();
            DateTime localDayStart = RangeStart.ToLocalTime();
            DateTime dayStart = RangeStart;
            DateTime dayEnd = localDayStart.AddDays(1).ToUniversalTime().AddSeconds(-1);
            DateTime rangeEnd = RangeEnd;

            while (dayStart <= rangeEnd)
            {
                var eventsForTheDay = scheduledEvents.Where(x => x.IsInPeriod(dayStart, dayEnd)).Select(x => new ScheduledEventReadOnlyViewModel(x, dayStart));
                eventsForPeriod.AddRange(eventsForTheDay);

                // Days advance in local time before converting, so 23- and 25-hour days at
                // daylight saving changes still start at local midnight.
                localDayStart = localDayStart.AddDays(1);
                dayStart = localDayStart.ToUniversalTime();
                dayEnd = localDayStart.AddDays(1).ToUniversalTime().AddSeconds(-1);
            }
            return eventsForPeriod;
        }

        private void SendMessage(Guid? scheduledEventId)
        {
            var message = new ScheduledEventMessage(scheduledEventId);

            messenger.Send(message);
        }

        void HandleScheduledEventsChanged(SetChangedEventArgs<IScheduledEventReadOnly> e)
        {
            if (e.Action == SetChangedAction.Add)
            {
                // Added events go through the same day walk, so events outside the shown month add
                // no rows.
                var added = UpdateScheduledEventsForPeriod(e.ChangedItems.ToList());
                ScheduledEvents.AddRange(added);
            }
            else if (e.Action == SetChangedAction.Remove)
            {
                // Every row whose event Id was removed goes, including each day's occurrence;
                // other set-change actions are ignored.
                var removed = ScheduledEvents.Where(x => e.ChangedItems.Any(y => y.ScheduledEventId == x.ScheduledEventReadOnly.ScheduledEventId)).ToList();
                ScheduledEvents.RemoveRange(removed);
            }
        }
    }
}
