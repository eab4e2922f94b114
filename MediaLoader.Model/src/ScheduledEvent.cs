/*
 * Holds one scheduled event with its description, start and optional end times, repeat mode,
 * display settings and an ordered list of tasks, and raises PropertyChanged as these values
 * change. The date setters store times as UTC and then run Recalculate. For monthly events,
 * Recalculate moves a start that is more than one day before the month's end to the last day, and
 * it keeps the end from falling before the start. Tasks live in a set of ScheduledEventTask
 * entries that carry sort values. A sorted list cached from that set backs Tasks and is also what
 * the data contract serializer writes and reads, with serialization hooks rebuilding the list
 * before writing and the set after reading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

#pragma warning disable 659

namespace MediaLoader.Model
{
    [DataContract]
    [KnownType(typeof(TaskReadOnly))]
    public class ScheduledEvent : IScheduledEvent, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// The id and WeekdayGroupId are serialized through their private fields because their
        /// properties have no setters.
        /// </summary>
        [DataMember(Name = "ScheduledEventId")]
        private Guid _scheduledEventId;
        private string _description;
        private DateTime _dateStart;
        private DateTime? _dateEnd;
        private ScheduledEventRepeatMode _repeatMode;
        private EndDateType _displayEndType;
        private int? _displayColor;
        [DataMember(Name = "WeekdayGroupId")]
        private Guid? _weekdayGroupId;
        private long _stationReferenceId;
        /// <summary>
        /// _sortedList is both the cache behind Tasks and the serialized task list, while
        /// _scheduledEventTasks is the working set that AddTask, RemoveTask and ClearTasks change.
        /// Each of those methods sets _sortedList to null so the list is rebuilt on the next read.
        /// </summary>
        [DataMember(Name = "ScheduledEventTasks")]
        private IList<ScheduledEventTask> _sortedList;
        private ISet<IScheduledEventTask> _scheduledEventTasks;
        
        /// <summary>
        /// Id of the event.
        /// </summary>
        public virtual Guid ScheduledEventId { get { return _scheduledEventId; } }

        [DataMember]
        public virtual string Description { 
            get { return _description; } 
            set
            {
                if (_description != value)
                {
                    _description = value;
                    this.RaisePropertyChanged( PropertyChanged, () => Description );
                }
            } 
        }

        [DataMember]
        public virtual DateTime DateStart { 
            get { return _dateStart; } 
            set {
                if (_dateStart != value)
                {
                    // Local times are converted to UTC, while Unspecified ones are relabelled as
                    // UTC without shifting the clock, so 10:00 Unspecified is stored as 10:00 UTC.
                    switch (value.Kind)
                    {
                        case DateTimeKind.Local:
                            _dateStart = value.ToUniversalTime();
                            break;
                        case DateTimeKind.Unspecified:
                            _dateStart = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                            break;
                        case DateTimeKind.Utc:
                            _dateStart = value;
                            break;
                    }
                    // Recalculate runs after this notification and may change DateStart again,
                    // raising a second DateStart notification.
                    this.RaisePropertyChanged(PropertyChanged, () => DateStart);
                    Recalculate();
                }
            } 
        }
        
        [DataMember]
        public virtual DateTime? DateEnd
        {
            get { return _dateEnd; }
            set
            {
                if (_dateEnd != value)
                {
                    // Follows the same UTC rules as DateStart; null clears the end, and for a
                    // non-null end Recalculate may then pull it up to the start.
                    if (value.HasValue)
                    {
                        switch (value.Value.Kind)
                        {
                            case DateTimeKind.Local:
                                _dateEnd = value.Value.ToUniversalTime();
                                break;
                            case DateTimeKind.Unspecified:
                                _dateEnd = DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                                break;
                            case DateTimeKind.Utc:
                                _dateEnd = value;
                                break;
                        }
                    }
                    else
                        _dateEnd = null;
                    
                    this.RaisePropertyChanged( PropertyChanged, () => DateEnd );
                    Recalculate();
                }
            }
        }

        [DataMember]
        public virtual ScheduledEventRepeatMode RepeatMode
        {
            get { return _repeatMode; }
            set
            {
                if (_repeatMode != value)
                {
                    _repeatMode = value;
                    this.RaisePropertyChanged( PropertyChanged, () => RepeatMode );
                    // Switching to Monthly applies the month-end rule to the existing start at
                    // once.
                    Recalculate();
                }
            }
        }

        [DataMember]
        public virtual EndDateType DisplayEndType
        {
            get { return _displayEndType; }
            // Unlike the date and repeat setters, the display settings do not trigger Recalculate.
            set
            {
                if (_displayEndType != value)
                {
                    _displayEndType = value;
                    this.RaisePropertyChanged( PropertyChanged, () => DisplayEndType );
                }
            }
        }

        [DataMember]
        public virtual int? DisplayColor
        {
            get { return _displayColor; }
            set
            {
                if (_displayColor != value)
                {
                    _displayColor = value;
                    this.RaisePropertyChanged( PropertyChanged, () => DisplayColor );
                }
            }
        }

        public virtual Guid? WeekdayGroupId { get { return _weekdayGroupId; } }

        /// <summary>
        /// Has no change notification and no DataMember, so it is neither observed nor part of the
        /// serialized contract.
        /// </summary>
        public virtual long StationReferenceId { get { return _stationReferenceId; } set { _stationReferenceId = value; } }

        private void SortLineItems()
        {
            // The cast expects every entry in the set to be a ScheduledEventTask, which holds for
            // entries added by AddTask and by deserialization.
            _sortedList = _scheduledEventTasks.Cast<ScheduledEventTask>().OrderBy((x) => x.SortValue).ToList();
        }

        /// <summary>
        /// Tasks associated with this instance
        /// </summary>
        public virtual IEnumerable<ITaskReadOnly> Tasks
        {
            get
            {
                if (_sortedList == null) this.SortLineItems();
                // Returns a new list on each call, so callers cannot change the event's tasks
                // through it.
                return _sortedList.Select( x => x.Task ).ToList();
            }
        }

        public ScheduledEvent()
        {
            _scheduledEventTasks = new HashSet<IScheduledEventTask>();
        }

        public virtual void RemoveTask(ITaskReadOnly task)
        {
            if (task != null)
            {
                // Matching uses == on the interface type, which compares references. When nothing
                // matches, item is null and Remove finds nothing, yet the cache is still cleared
                // and the Tasks notification is raised.
                var item = _scheduledEventTasks.FirstOrDefault(x => x.Task == task);
                _scheduledEventTasks.Remove(item);
                _sortedList = null;
                this.RaisePropertyChanged( PropertyChanged, () => Tasks );
            }
        }

        public virtual ITaskReadOnly AddTask(ITaskReadOnly task)
        {
            // The sort value is one past the highest existing value, so it stays unique after
            // removals. For example A=0 and B=1; remove A, add C, and C gets 2.
            var sortValue = _scheduledEventTasks.Count == 0 ? 0 : _scheduledEventTasks.Cast<ScheduledEventTask>().Max((x) => x.SortValue) + 1;
            var item = new ScheduledEventTask { Task = task, SortValue = sortValue };
            _scheduledEventTasks.Add(item);
            _sortedList = null;
            this.RaisePropertyChanged( PropertyChanged, () => Tasks );
            // Returns the task that was passed in, not the entry wrapping it.
            return task;
        }

        public virtual void ClearTasks()
        {
            _scheduledEventTasks.Clear();
            _sortedList = null;
            this.RaisePropertyChanged( PropertyChanged, () => Tasks );
        }

        private void Recalculate()
        {
            // Logic if RepeatMode is monthly. 
            if (_repeatMode == ScheduledEventRepeatMode.Monthly)
            {
                // In a 31-day month, a start on the 15th gives dayDiff 16 and moves to the 31st,
                // while the 30th (dayDiff 1) and the 31st (0) stay put. The rebuilt DateTime keeps
                // only hour, minute and second, so sub-second parts are dropped.
                var maxDaysInMonth = DateTime.DaysInMonth(_dateStart.Year, _dateStart.Month);
                var dayDiff = maxDaysInMonth - _dateStart.Day;
                if (dayDiff > 1)
                {
                    _dateStart = new DateTime(_dateStart.Year, _dateStart.Month, maxDaysInMonth, _dateStart.Hour, _dateStart.Minute, _dateStart.Second, DateTimeKind.Utc);
                    this.RaisePropertyChanged( PropertyChanged, () => DateStart );
                }
            }
            // End date/time must always be after the start date/time
            if (_dateEnd.HasValue && _dateEnd < _dateStart)
            {
                // An end earlier than the start is set equal to the start; an end equal to the
                // start is left unchanged.
                _dateEnd = _dateStart;
                this.RaisePropertyChanged( PropertyChanged, () => DateEnd );
            }
        }

        #region Serialization
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            // Rebuilds the cache from the set so the serialized ScheduledEventTasks member holds
            // the current tasks in SortValue order.
            this.SortLineItems();
        }

        [OnDeserialized]
        private void OnDeserializedRebuildTasks(StreamingContext context)
        {
            // The data contract serializer does not run the constructor, so the set is null until
            // it is created here. It is then filled from the deserialized _sortedList, keeping
            // that list's order and sort values.
            _scheduledEventTasks = new HashSet<IScheduledEventTask>();
            if (_sortedList != null)
            {
                foreach (var item in _sortedList)
                    _scheduledEventTasks.Add(item);
            }
        }
        #endregion
    }
}
