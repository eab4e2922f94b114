/*
 * Read-only schedule and rotation state. It raises set-changed events for separation rules,
 * clockwheels, tasks and scheduled events, and property-change notification covers the settable
 * flags and the active clockwheel. Edit returns the editable IScheduleAndRotationManager, which
 * persists changes through Save or SaveAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IScheduleAndRotationManagerReadOnly : INotifyPropertyChanged
    {
        event EventHandler<SetChangedEventArgs<ISeparationRuleReadOnly>> SeparationRuleSetChanged;
        event EventHandler<SetChangedEventArgs<IClockwheelReadOnly>> ClockwheelSetChanged;
        event EventHandler<SetChangedEventArgs<ITaskReadOnly>> TaskSetChanged;
        event EventHandler<SetChangedEventArgs<IScheduledEventReadOnly>> ScheduledEventSetChanged;

        IEnumerable<IClockwheelReadOnly> Clockwheels { get; }
        IEnumerable<ISeparationRuleReadOnly> SeparationRules { get; }
        IEnumerable<ITaskReadOnly> Tasks { get; }
        IEnumerable<IScheduledEventReadOnly> ScheduledEvents { get; }
        IClockwheelReadOnly ActiveClockwheel { get; set; }
        bool LoopQueuePlaylist { get; set; }
        bool EnableFailoverLogic { get; set; }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Cannot have more than one instance enabled for edit</exception>
        IScheduleAndRotationManager Edit();
        /// <summary>
        /// Returns the scheduled events for the given period; each IScheduledEventReadOnly also
        /// answers IsInPeriod for itself alone.
        /// </summary>
        IEnumerable<IScheduledEventReadOnly> RetrieveScheduledEventsForPeriod(DateTime periodStart, DateTime periodEnd);
    }
}
