using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Editable scheduled event and its ordered tasks.
    /// </summary>
    public interface IScheduledEvent
    {
        /// <summary>
        /// Null when the event has no end date.
        /// </summary>
        DateTime? DateEnd { get; set; }
        DateTime DateStart { get; set; }
        string Description { get; set; }
        IEnumerable<ITaskReadOnly> Tasks { get; }
        int? DisplayColor { get; set; }

        /// <summary>
        /// Used for display only, there are many EventTypeID values for combination
        /// values of EventType, EventSubType, and EventRepeat. To correctly know
        /// this value you must query the ScheduledEvents dictionary for the matching
        /// EventTypeID;
        /// </summary>
        EndDateType DisplayEndType { get; set; }
        ScheduledEventRepeatMode RepeatMode { get; set; }
        Guid ScheduledEventId { get; }
        /// <summary>
        /// Null when the event is not part of a weekday group.
        /// </summary>
        Guid? WeekdayGroupId { get; }


        void ClearTasks();
        void RemoveTask(ITaskReadOnly task);
        /// <summary>
        /// Returns the task as it was added to the event.
        /// </summary>
        ITaskReadOnly AddTask(ITaskReadOnly task);
    }
}
