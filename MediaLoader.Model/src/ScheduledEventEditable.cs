/*
 * Models an editable scheduled event: start and end dates held in UTC, a repeat mode with sets of
 * repeat days and hours, timing durations and a set of task entries. Setters normalize dates as
 * they arrive, and EnforceRequirements clamps durations and fills defaults. Both serialization
 * callbacks run EnforceRequirements, so a serialized or deserialized event has already been
 * corrected. The task set is the working store, and _sortedList is an ordered copy that carries
 * the tasks through serialization and is nulled on every task change. Days and hours can also be
 * read and written as pipe-delimited strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract, KnownType(typeof(Task))]
    public class ScheduledEventEditable
    {
        /// <summary>
        /// No code here assigns this field; it arrives through this data member on deserialization,
        /// so a freshly constructed instance keeps Guid.Empty.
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
        /// Serialized under the name ScheduledEventTasks; it is null whenever the ordering is stale
        /// and is rebuilt by SortLineItems.
        /// </summary>
        [DataMember(Name = "ScheduledEventTasks")]
        private IList<ScheduledEventEditableTask> _sortedList;
        private ISet<ScheduledEventEditableTask> _scheduledEventTasks;

        [DataMember(Name = "RepeatHours")]
        private ISet<int> _repeatHours;

        [DataMember(Name = "RepeatDays")]
        private ISet<DayOfWeek> _repeatDays;

        /// <summary>
        /// Identity is the event id: two instances match when they share a non-empty id, while an
        /// instance whose id is Guid.Empty equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            var eq = false;
            if (ReferenceEquals(this, obj))
                eq = true;
            else if (obj == null)
                eq = false;
            else if (ScheduledEventId == Guid.Empty)
                eq = false;
            else
            {
                var other = obj as ScheduledEventEditable;
                if (other != null && ScheduledEventId == other.ScheduledEventId)
                    eq = true;
            }
            return eq;
        }

        /// <summary>
        /// Agrees with Equals: an instance without an id falls back to its reference hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (ScheduledEventId != Guid.Empty)
                return ScheduledEventId.GetHashCode();
            return base.GetHashCode();
        }

        public virtual Guid ScheduledEventId { get { return _scheduledEventId; } }

        [DataMember]
        public virtual string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                }
            }
        }

        [DataMember]
        public virtual DateTime DateStart
        {
            get { return _dateStart; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same clock reading as
                // the stored one is ignored whatever its Kind.
                if (_dateStart != value)
                {
                    // Stores UTC: a Local value is converted, shifting its clock reading by the
                    // local offset; an Unspecified value is relabelled as UTC with its reading
                    // unchanged; a Utc value is kept as it is.
                    switch (value.Kind)
                    {
                        case DateTimeKind.Local:
                            _dateStart = value.ToUniversalTime();
                            break;
                        case DateTimeKind.Unspecified:
                            _dateStart = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                            break;
                        default:
                            _dateStart = value;
                            break;
                    }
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
                    // Follows the same UTC rule as DateStart; a null value clears the end date.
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
                            default:
                                _dateEnd = value;
                                break;
                        }
                    }
                    else
                        _dateEnd = null;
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
                }
            }
        }

        [DataMember]
        public virtual EndDateType DisplayEndType
        {
            get { return _displayEndType; }
            set
            {
                if (_displayEndType != value)
                {
                    _displayEndType = value;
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
                }
            }
        }

        public virtual Guid? WeekdayGroupId
        {
            get { return _weekdayGroupId; }
            set { _weekdayGroupId = value; }
        }

        public virtual long StationReferenceId
        {
            get { return _stationReferenceId; }
            set { _stationReferenceId = value; }
        }

        /// <summary>
        /// Rebuilds the cached _sortedList when a task change has nulled it, then returns a new
        /// list of the entries ordered by SortValue, so changes to the result don't reach the set.
        /// </summary>
        public virtual IEnumerable<ScheduledEventEditableTask> ScheduledEventTasks
        {
            get
            {
                if (_sortedList == null)
                    SortLineItems();
                return _scheduledEventTasks.Cast<ScheduledEventEditableTask>().OrderBy(x => x.SortValue).ToList().AsEnumerable();
            }
        }

        [DataMember]
        public virtual string TimeZone { get; set; }

        /// <summary>
        /// Encodes the days with DayToInt between pipes, in set enumeration order: Monday and
        /// Wednesday give "|2|4|", and an empty set gives "||".
        /// </summary>
        public virtual string RepeatDays
        {
            get
            {
                return string.Format("{0}{1}{0}", "|", string.Join("|", _repeatDays.Select(x => DayToInt(x).ToString()).ToArray()));
            }
            set
            {
                // The set is cleared first, so null or empty input leaves no days. Empty pieces
                // from the leading and trailing pipes are skipped, so "|2|4|" reads back as Monday
                // and Wednesday.
                _repeatDays.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    var rDays = value.Split(new[] { '|' });

                    var days = rDays.Where(x => !string.IsNullOrEmpty(x)).Select(x => IntToDay(int.Parse(x)));

                    _repeatDays.UnionWith(days.ToList());
                }
            }
        }

        /// <summary>
        /// Uses the same pipe format as RepeatDays but with raw hour numbers, e.g. hours 0 and 13
        /// give "|0|13|".
        /// </summary>
        public virtual string RepeatHours
        {
            get
            {
                return string.Format("{0}{1}{0}", "|", string.Join("|", _repeatHours.Select(x => x.ToString()).ToArray()));
            }
            set
            {
                _repeatHours.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    var rHours = value.Split(new[] { '|' });

                    var hours = rHours.Where(x => !string.IsNullOrEmpty(x)).Select(x => int.Parse(x));

                    _repeatHours.UnionWith(hours.ToList());
                }
            }
        }
        [DataMember]
        public virtual TimeSpan RepeatInterval { get; set; }
        [DataMember]
        public virtual TimeSpan RepeatDuration { get; set; }
        [DataMember]
        public virtual TimeSpan DisplayDuration { get; set; }

        /// <summary>
        /// These are copies of the sets, so callers can't alter the event through them.
        /// </summary>
        public IEnumerable<int> RepeatHoursList { get { return _repeatHours.ToList(); } }

        public IEnumerable<DayOfWeek> RepeatDaysList { get { return _repeatDays.ToList(); } }

        /// <summary>
        /// Defaults: the event is shown for 30 minutes and repeats every 15 minutes over one hour.
        /// </summary>
        public ScheduledEventEditable()
        {
            _scheduledEventTasks = new HashSet<ScheduledEventEditableTask>();
            _repeatDays = new HashSet<DayOfWeek>();
            _repeatHours = new HashSet<int>();

            DisplayDuration = TimeSpan.FromMinutes(30);
            RepeatDuration = TimeSpan.FromHours(1);
            RepeatInterval = TimeSpan.FromMinutes(15);
        }

        /// <summary>
        /// Only DisplayDuration gets a default here; RepeatInterval and RepeatDuration stay zero
        /// until EnforceRequirements raises them to 5 and 1 minutes.
        /// </summary>
        public ScheduledEventEditable(IEnumerable<ScheduledEventEditableTask> items)
        {
            _scheduledEventTasks = new HashSet<ScheduledEventEditableTask>(items.ToList());
            _repeatDays = new HashSet<DayOfWeek>();
            _repeatHours = new HashSet<int>();
            DisplayDuration = TimeSpan.FromMinutes(30);
        }

        /// <summary>
        /// Brings the event to a consistent state. Because each step leaves an already corrected
        /// event unchanged, running it on both serialize and deserialize is harmless.
        /// </summary>
        public void EnforceRequirements()
        {
            // Lower bounds: display and repeat durations are at least one minute, and the repeat
            // interval is at least five minutes.
            if (DisplayDuration < TimeSpan.FromMinutes(1))
            {
                DisplayDuration = TimeSpan.FromMinutes(1);
            }
            if (RepeatInterval < TimeSpan.FromMinutes(5))
            {
                RepeatInterval = TimeSpan.FromMinutes(5);
            }
            if (RepeatDuration < TimeSpan.FromMinutes(1))
            {
                RepeatDuration = TimeSpan.FromMinutes(1);
            }
            if (RepeatMode == ScheduledEventRepeatMode.Hourly)
            {
                // For hourly events the start moves back to hour 0 of the same day, keeping its
                // minutes and seconds, e.g. 14:30 becomes 00:30.
                _dateStart = _dateStart.AddHours(-_dateStart.Hour);
            }
            // A one-off event, or one whose end precedes its start, ends exactly at its start.
            if (RepeatMode == ScheduledEventRepeatMode.None ||
                (_dateEnd != null && _dateEnd < _dateStart))
            {
                _dateEnd = _dateStart;
            }
            if (RepeatMode == ScheduledEventRepeatMode.Weekly ||
                RepeatMode == ScheduledEventRepeatMode.Monthly ||
                RepeatMode == ScheduledEventRepeatMode.UseGroup ||
                RepeatMode == ScheduledEventRepeatMode.Hourly)
            {
                // These repeating modes need at least one weekday, so the start's weekday is used
                // when none is set.
                if (_repeatDays.Count == 0)
                {
                    _repeatDays.Add(_dateStart.DayOfWeek);
                }
            }
            if (RepeatMode == ScheduledEventRepeatMode.Hourly && _repeatHours.Count == 0)
            {
                // This runs after the start has been moved to hour 0, so in Hourly mode an empty
                // hour set receives hour 0.
                _repeatHours.Add(_dateStart.Hour);
            }
            if (_dateEnd != null)
            {
                if (RepeatMode == ScheduledEventRepeatMode.Hourly ||
                    RepeatMode == ScheduledEventRepeatMode.UseGroup)

                    if (_dateEnd != null)
                    {
                        {
                            // The end becomes the end date's day plus the start's time of day plus
                            // 23:59:59; a start at 00:30:00 gives 00:29:59 on the following day.
                            // Comparing only the time of day keeps a second run from moving the
                            // end forward again, since the new end already has that time.
                            var endDate = _dateEnd.Value.Date.Add(new TimeSpan(_dateStart.Hour, _dateStart.Minute, _dateStart.Second)).Add(new TimeSpan(23, 59, 59));

                            if (_dateEnd.Value.TimeOfDay != endDate.TimeOfDay)
                            {
                                _dateEnd = endDate;
                            }
                        }
                    }
            }
            // A missing time zone defaults to the literal "UTC".
            if (string.IsNullOrEmpty(TimeZone))
                TimeZone = "UTC";
        }

        /// <summary>
        /// Copies every editable value through the setters, so dates are normalized and days and
        /// hours pass through their pipe strings; the event id and station reference are kept. The
        /// early return for the same instance matters because ClearTasks would otherwise empty the
        /// very set that is about to be read back. A null source throws when its first property is
        /// read.
        /// </summary>
        public virtual void RefreshFromInstance(ScheduledEventEditable sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;
            DateEnd = sourceInstance.DateEnd;
            DateStart = sourceInstance.DateStart;
            Description = sourceInstance.Description;
            DisplayColor = sourceInstance.DisplayColor;
            DisplayEndType = sourceInstance.DisplayEndType;
            RepeatMode = sourceInstance.RepeatMode;
            WeekdayGroupId = sourceInstance.WeekdayGroupId;
            RepeatDays = sourceInstance.RepeatDays;
            RepeatHours = sourceInstance.RepeatHours;
            RepeatInterval = sourceInstance.RepeatInterval;
            RepeatDuration = sourceInstance.RepeatDuration;
            DisplayDuration = sourceInstance.DisplayDuration;
            TimeZone = sourceInstance.TimeZone;
            ClearTasks();
            _scheduledEventTasks.UnionWith(sourceInstance.ScheduledEventTasks.ToList());
        }

        public virtual void RemoveTask(Task task)
        {
            if (task != null)
            {
                // Entries are matched by their Task with ==, and only the first match in set order
                // is removed.
                var item = _scheduledEventTasks.FirstOrDefault(x => x.Task == task);
                _scheduledEventTasks.Remove(item);
                // Nulling the cache marks the order as stale; the getter and serialization rebuild
                // it.
                _sortedList = null;
            }
        }

        public virtual ITask AddTask(Task task)
        {
            // The new entry's SortValue is the current count, which places it after entries
            // numbered 0 to count-1; with three entries it gets 3.
            var max = _scheduledEventTasks.Count;
            var item = new ScheduledEventEditableTask { Task = task, SortValue = max };
            _scheduledEventTasks.Add(item);
            _sortedList = null;
            // Returns the given task itself, not the wrapping entry.
            return task;

        }

        public virtual void ClearTasks()
        {
            _scheduledEventTasks.Clear();
            _sortedList = null;
        }

        public bool ContainsHour(int hour)
        {
            // Hours wrap into a single day, e.g. 25 is looked up as 1.
            hour %= 24;
            return _repeatHours.Contains(hour);
        }

        public virtual void AddHour(int hour)
        {
            // Stores the wrapped value, so adding 25 adds hour 1.
            hour %= 24;
            _repeatHours.Add(hour);
        }

        public virtual void RemoveHour(int hour)
        {
            _repeatHours.Remove(hour);
        }

        public virtual void ClearHours()
        {
            _repeatHours.Clear();
        }

        public bool ContainsDay(DayOfWeek day)
        {
            return _repeatDays.Contains(day);
        }

        public virtual void AddDay(DayOfWeek day)
        {
            _repeatDays.Add(day);
        }

        public virtual void RemoveDay(DayOfWeek day)
        {
            _repeatDays.Remove(day);
        }

        public virtual void ClearDays()
        {
            _repeatDays.Clear();
        }

        /// <summary>
        /// Day numbers are 1-based: Sunday is 1 and Saturday is 7.
        /// </summary>
        public static int DayToInt(DayOfWeek day)
        {
            return ((int)day) + 1;
        }

        public static DayOfWeek IntToDay(int day)
        {
            // Inverse of DayToInt with wrap-around: 1 gives Sunday, 7 gives Saturday and 8 gives
            // Sunday again.
            return (DayOfWeek)((day - 1) % 7);
        }

        private void SortLineItems()
        {
            _sortedList = _scheduledEventTasks.Cast<ScheduledEventEditableTask>().OrderBy(x => x.SortValue).ToList();
        }

        /// <summary>
        /// Before writing, _sortedList is filled so the tasks travel under the ScheduledEventTasks
        /// name; then the event is corrected.
        /// </summary>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            if (_scheduledEventTasks != null)
            {
                SortLineItems();
            }
            EnforceRequirements();
        }

        /// <summary>
        /// Data contract deserialization doesn't run constructors, so the task set is rebuilt from
        /// the deserialized _sortedList before the event is corrected.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (_scheduledEventTasks==null || (_scheduledEventTasks!=null && _scheduledEventTasks.Count==0))
                _scheduledEventTasks = new HashSet<ScheduledEventEditableTask>(_sortedList.ToList());
            EnforceRequirements();
        }
    }
}
