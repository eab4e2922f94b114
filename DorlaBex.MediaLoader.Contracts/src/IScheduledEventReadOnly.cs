using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Read-only scheduled event.
    /// </summary>
    public interface IScheduledEventReadOnly
    {
        DateTime? DateEnd { get; }
        DateTime DateStart { get; }
        string Description { get; }
        IEnumerable<ITaskReadOnly> Tasks { get; }
        int? DisplayColor { get; }

        /// <summary>
        /// Used for display only, there are many EventTypeID values for combination
        /// values of EventType, EventSubType, and EventRepeat. To correctly know
        /// this value you must query the ScheduledEvents dictionary for the matching
        /// EventTypeID;
        /// </summary>
        EndDateType DisplayEndType { get; }
        ScheduledEventRepeatMode RepeatMode { get; }
        Guid ScheduledEventId { get; }
        Guid? WeekdayGroupId { get; }

        /// <summary>
        /// True when the event falls inside the given period.
        /// </summary>
        bool IsInPeriod(DateTime periodStart, DateTime periodEnd);
    }
}
