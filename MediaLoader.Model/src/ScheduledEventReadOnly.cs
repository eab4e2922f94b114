/*
 * Holds the read-side state of a scheduled event and decides whether the event has an occurrence
 * inside a given time window. Property setters are protected and raise change notifications, so
 * values change only through subclasses or through RefreshFromInstance, which copies another
 * event's fields and task set into this one. IsInPeriod first narrows the requested window to the
 * event's own start and end dates. It then hands the narrowed window to a helper chosen by repeat
 * mode, and each helper walks days or months looking for a matching occurrence. The task set is
 * created in the constructor and is only cleared and refilled in this class, never replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class ScheduledEventReadOnly : IScheduledEventReadOnly, System.ComponentModel.INotifyPropertyChanged
    {
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private System.Nullable<System.DateTime> _dateEnd;
        private System.DateTime _dateStart;
        private string _description;
        /// <summary>
        /// Created once in Initialize and mutated in place; its elements must be ScheduledEventTask
        /// instances for Tasks to enumerate them.
        /// </summary>
        private ISet<IScheduledEventTask> _scheduledEventTasks;
        private System.Nullable<int> _displayColor;
        private EndDateType _displayEndType;
        private ScheduledEventRepeatMode _repeatMode;
        private System.Guid _scheduledEventId;
        private System.Nullable<System.Guid> _weekdayGroupId;
        private long _stationReferenceId;

        public virtual System.Nullable<System.DateTime> DateEnd
        {
            get
            {
                return this._dateEnd;
            }
            protected set
            {
                this._dateEnd = value;
                // Like the other protected setters here, this raises a notification on every
                // assignment, even when the value is unchanged, so each RefreshFromInstance raises
                // one for every copied property.
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.DateEnd);
            }
        }
        public virtual System.DateTime DateStart
        {
            get
            {
                return this._dateStart;
            }
            protected set
            {
                this._dateStart = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.DateStart);
            }
        }
        public virtual string Description
        {
            get
            {
                return this._description;
            }
            protected set
            {
                this._description = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.Description);
            }
        }
        public virtual IEnumerable<IScheduledEventTask> ScheduledEventTasks
        {
            get
            {
                // Returns the backing set itself rather than a copy, so it reflects later changes
                // made by RefreshFromInstance.
                return this._scheduledEventTasks;
            }
        }
        public virtual IEnumerable<ITaskReadOnly> Tasks
        {
            get
            {
                // Cast throws InvalidCastException if any element is not a ScheduledEventTask;
                // ToList materializes the ordered result, so callers get a fixed snapshot that is
                // not re-sorted on each enumeration.
                return _scheduledEventTasks.Cast<ScheduledEventTask>()
                    .OrderBy(x => x.SortValue)
                    .Select(x => x.Task)
                    .ToList();
            }
        }
        public virtual System.Nullable<int> DisplayColor
        {
            get
            {
                return this._displayColor;
            }
            protected set
            {
                this._displayColor = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.DisplayColor);
            }
        }

        public virtual EndDateType DisplayEndType
        {
            get
            {
                return this._displayEndType;
            }
            protected set
            {
                this._displayEndType = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.DisplayEndType);
            }
        }
        public virtual ScheduledEventRepeatMode RepeatMode
        {
            get
            {
                return this._repeatMode;
            }
            protected set
            {
                this._repeatMode = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.RepeatMode);
            }
        }
        /// <summary>
        /// Neither this value nor StationReferenceId has a setter, and RefreshFromInstance does not
        /// copy either of them.
        /// </summary>
        public virtual System.Guid ScheduledEventId
        {
            get
            {
                return this._scheduledEventId;
            }
        }
        public virtual System.Nullable<System.Guid> WeekdayGroupId
        {
            get
            {
                return this._weekdayGroupId;
            }
            protected set
            {
                this._weekdayGroupId = value;
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, this.PropertyChanged, () => this.WeekdayGroupId);
            }
        }
        
        public virtual long StationReferenceId
        {
            get
            {
                return this._stationReferenceId;
            }
        }

        /// <summary>
        /// Initialize must run here so the task set exists before RefreshFromInstance or Tasks
        /// touches it.
        /// </summary>
        public ScheduledEventReadOnly()
        {
            Initialize();
        }

        public override string ToString()
        {
            return "Scheduled Event Item";
        }

        /// <summary>
        /// Precondition: sourceInstance must be a ScheduledEventReadOnly, because the as-cast below
        /// yields null for any other IScheduledEventReadOnly, and the task copy would then throw.
        /// </summary>
        public virtual void RefreshFromInstance(IScheduledEventReadOnly sourceInstance)
        {
            // Without this return, copying from itself would clear the task set and then union it
            // with its own now-empty contents, losing every task.
            if (ReferenceEquals(this, sourceInstance)) { return;}

            DateEnd = sourceInstance.DateEnd;
            DateStart = sourceInstance.DateStart;
            Description = sourceInstance.Description;
            DisplayColor = sourceInstance.DisplayColor;
            DisplayEndType = sourceInstance.DisplayEndType;
            RepeatMode = sourceInstance.RepeatMode;
            WeekdayGroupId = sourceInstance.WeekdayGroupId;
            _scheduledEventTasks.Clear();
            // ToList snapshots the source's tasks before UnionWith; entries the set considers
            // equal are merged.
            _scheduledEventTasks.UnionWith((sourceInstance as ScheduledEventReadOnly).ScheduledEventTasks.ToList());
        }

        public virtual bool IsInPeriod(DateTime periodStart, DateTime periodEnd)
        {
            return IsInPeriod(this, periodStart, periodEnd);
        }

        /// <summary>
        /// Clamps the window to the event's own date range and rejects the event if the clamped
        /// window is empty. It then applies the per-mode test to the clamped window, not to the
        /// requested one.
        /// </summary>
        public static bool IsInPeriod(IScheduledEventReadOnly scheduledEventReadOnly, DateTime periodStart, DateTime periodEnd)
        {
            // Example: an event starting March 10 with no end, asked about March 1 to March 5,
            // gets periodStart March 10 and periodEnd March 5, so DateStart <= periodEnd fails and
            // the result is false.
            periodStart = scheduledEventReadOnly.DateStart > periodStart ? scheduledEventReadOnly.DateStart : periodStart;
            periodEnd = scheduledEventReadOnly.DateEnd != null && scheduledEventReadOnly.DateEnd < periodEnd ? scheduledEventReadOnly.DateEnd.Value : periodEnd;

            bool inPeriod = scheduledEventReadOnly.DateStart <= periodEnd
                && (scheduledEventReadOnly.DateEnd == null || scheduledEventReadOnly.DateEnd.Value >= periodStart);
            // Predicates differ based on repeat mode for the event. Some event modes have a single defined instance
            // through the day that is in the single or repeating date range. We should test for that instance in seeing
            // if an event lies in the desired period
            switch (scheduledEventReadOnly.RepeatMode)
            {
                // The clamped periodStart is the later of DateStart and the requested start, so
                // DateStart >= periodStart holds only when the event starts no earlier than the
                // requested window.
                case ScheduledEventRepeatMode.Single:
                    inPeriod = inPeriod
                        && scheduledEventReadOnly.DateStart >= periodStart
                        && scheduledEventReadOnly.DateStart <= periodEnd;
                    break;
                case ScheduledEventRepeatMode.RepeatingWeekly:
                case ScheduledEventRepeatMode.RepeatingCustom:
                    inPeriod = inPeriod && ContainsWeekday(scheduledEventReadOnly, periodStart, periodEnd);
                    break;
                case ScheduledEventRepeatMode.RepeatingMonthlyDay:
                    inPeriod = inPeriod && ContainsDayOfMonth(scheduledEventReadOnly, periodStart, periodEnd);
                    break;
                case ScheduledEventRepeatMode.RepeatingMonthlyWeek:
                    inPeriod = inPeriod && ContainsWeekOfMonth(scheduledEventReadOnly, periodStart, periodEnd);
                    break;
                case ScheduledEventRepeatMode.RepeatingMonthlyFromEnd:
                    inPeriod = inPeriod && ContainsLastDayOfMonth(scheduledEventReadOnly, periodStart, periodEnd);
                    break;
                case ScheduledEventRepeatMode.Undefined:
                    inPeriod = false;
                    break;
                // Any repeat mode value not listed here throws, so adding a new mode requires a
                // new case.
                default:
                    throw new NotImplementedException("Switch statement needs to be updated to support new RepeatMode");
            }

            return inPeriod;
        }

        /// <summary>
        /// Walks month by month, building the occurrence on the event's day of month at its start
        /// time; months too short for that day are skipped, so an event on the 31st has none in
        /// April. Example: a start of January 31 10:00 with a window of February 1 to March 31
        /// skips February and finds March 31 10:00 inside, so the result is true. After the first
        /// month, periodStart becomes the first of the month at midnight, so the whole month is in
        /// range.
        /// </summary>
        private static bool ContainsDayOfMonth(IScheduledEventReadOnly x, DateTime periodStart, DateTime periodEnd)
        {
            int dayOfMonth = x.DateStart.Day;

            while (periodStart <= periodEnd)
            {
                if (DateTime.DaysInMonth(periodStart.Year, periodStart.Month) >= dayOfMonth)
                {
                    DateTime eventTime = new DateTime(periodStart.Year, periodStart.Month, dayOfMonth, x.DateStart.Hour,x.DateStart.Minute,x.DateStart.Second, DateTimeKind.Utc);
                    // The occurrence is built with Kind Utc, but DateTime comparison uses ticks
                    // only and ignores Kind.
                    if( eventTime >= periodStart && eventTime <= periodEnd )
                    {
                        return true;
                    }
                }
                // Move to the first of next month
                periodStart = new DateTime(periodStart.Year, periodStart.Month, 1, 0, 0, 0, DateTimeKind.Utc)
                    .AddMonths(1);
            }

            return false;
        }

        /// <summary>
        /// Walks day by day from midnight of periodStart's date to periodEnd. At each month end it
        /// reaches, it places the occurrence on the last day, or on the day before it, at the
        /// event's time of day, and tests that against the window. Example: an event started
        /// January 30 (January has 31 days) uses the day before the last, so in a 29-day February
        /// it falls on the 28th; an event started January 31 falls on the 29th.
        /// </summary>
        private static bool ContainsLastDayOfMonth(IScheduledEventReadOnly x, DateTime periodStart, DateTime periodEnd)
        {
            DateTime eventTime = new DateTime(periodStart.Year, periodStart.Month, DateTime.DaysInMonth(periodStart.Year, periodStart.Month),
               x.DateStart.Hour, x.DateStart.Minute, x.DateStart.Second, DateTimeKind.Utc);

            DateTime runningDate = new DateTime(periodStart.Year, periodStart.Month, periodStart.Day, 0,0,0);

            do
            {
                if (DateTime.DaysInMonth(runningDate.Year, runningDate.Month) == runningDate.Day)
                {
                    var dayOfMonth = DateTime.DaysInMonth(runningDate.Year, runningDate.Month);
                    // Unless the event started on the last day of its month, use the day before the last
                    if (x.DateStart.Day != DateTime.DaysInMonth(x.DateStart.Year, x.DateStart.Month))
                    {
                        dayOfMonth--;
                    }
                    eventTime = new DateTime(runningDate.Year, runningDate.Month, dayOfMonth, x.DateStart.Hour, x.DateStart.Minute, x.DateStart.Second, DateTimeKind.Utc);
                    if (eventTime >= periodStart && eventTime <= periodEnd)
                    {
                        return true;
                    }

                }
                runningDate = runningDate.AddDays(1);
            } while (runningDate <= periodEnd);
            // Each month end reached is tested in the walk; this covers the case where none was
            // reached.
            return eventTime >= periodStart && eventTime <= periodEnd;
        }

        /// <summary>
        /// Treats the event as repeating on the same weekday in the same seven-day block of each
        /// month. Example: a Tuesday start on the 17th gives weekNumber 2 and a block start of day
        /// 15, so each month's occurrence is the Tuesday among days 15 to 21, the third Tuesday. A
        /// start on the 29th to 31st gives a block start of 29, which a 28-day February skips. In
        /// other months the matching weekday may fall past the month end, and that occurrence is
        /// rejected.
        /// </summary>
        private static bool ContainsWeekOfMonth(IScheduledEventReadOnly x, DateTime periodStart, DateTime periodEnd)
        {
            DayOfWeek weekday = x.DateStart.DayOfWeek;
            int weekNumber = (x.DateStart.Day - 1) / 7;

            int weekStartDayOfMonth = (weekNumber * 7) + 1;

            while (periodStart <= periodEnd )
            {
                int daysInMonth = DateTime.DaysInMonth( periodStart.Year, periodStart.Month );

                // Only check the necessary week of this month, which should be based on the
                // desired week ordinal of the event date start date even if it is near the end
                // of the month. We might need to skip the week overall in this month, but not other weeks
                if (weekStartDayOfMonth <= daysInMonth)
                {
                    DateTime weekdayDateTest = new DateTime(periodStart.Year, periodStart.Month, weekStartDayOfMonth, x.DateStart.Hour, x.DateStart.Minute, x.DateStart.Second, DateTimeKind.Utc);
                    // Get the correct day within this week by moving along the week until we hit the desired day
                    while (weekdayDateTest.DayOfWeek != weekday && weekdayDateTest.Month == periodStart.Month)
                    {
                        weekdayDateTest = weekdayDateTest.AddDays(1);
                    }
                    // If we didn't cross to the next month (ie, not same month and out of range)
                    // then dayStart is correct so we can check whether it is in our range
                    if (weekdayDateTest.Month == periodStart.Month && weekdayDateTest >= periodStart && weekdayDateTest <= periodEnd)
                        return true;
                }
                // Move to the first day of next month
                periodStart = new DateTime(periodStart.Year, periodStart.Month, 1, 0, 0, 0, DateTimeKind.Utc)
                    .AddMonths(1);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the event's local weekday falls on any local calendar day the window
        /// touches; ToLocalTime treats Unspecified values as UTC. Example: for a Wednesday event
        /// (3), a window from Saturday to the following Monday spans two calendar days, so i runs
        /// 6, 7, 8, giving weekdays 6, 0, 1 and no match.
        /// </summary>
        private static bool ContainsWeekday(IScheduledEventReadOnly x, DateTime periodStart, DateTime periodEnd)
        {
            TimeSpan totalTime = periodEnd - periodStart;
            // If we have over a week, we can't know what the best match is. Improves performance
            // most of the time
            if (totalTime.TotalDays >= 7)
            {
                return true;
            }

            // Get local day offsets for checking weekday
            int weekdayOffset = (int)x.DateStart.ToLocalTime().DayOfWeek;
            int weekdayOffset2 = (int)periodStart.ToLocalTime().DayOfWeek;
            // Since we are looping on number of days, account for time diffferences within
            // a day (even though max is 7 days) by counting calendar days between the local dates
            for (int i = weekdayOffset2, limit = weekdayOffset2 + (int)(periodEnd.ToLocalTime().Date - periodStart.ToLocalTime().Date).TotalDays; i <= limit; i++)
            {
                // i % 7 wraps the count past Saturday (6) back to Sunday (0).
                if (weekdayOffset == i % 7)
                {
                    return true;
                }
            }
            return false;
        }
        private void Initialize()
        {
            // The set uses the elements' default equality, so adding an equal task entry twice
            // keeps one copy.
            this._scheduledEventTasks = new HashSet<IScheduledEventTask>();
        }
    }
}
