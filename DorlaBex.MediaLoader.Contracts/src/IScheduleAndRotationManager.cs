using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Edit session for wheels, rules, tasks and events; changes are written by Save.
    /// </summary>
    public interface IScheduleAndRotationManager : IDisposable
    {
        IClockwheelManager ClockwheelManager { get; }
        ISeparationRuleManager SeparationRuleManager { get; }
        ITaskManager TaskManager { get; }
        IScheduledEventManager ScheduledEventManager { get; }
        IEnumerable<ICategoryReadOnly> Categories { get; }
        IEnumerable<ITaskReadOnly> Tasks { get; }
        /// <summary>
        /// The wheel being edited in this session.
        /// </summary>
        IClockwheel SelectedClockwheel { get; set; }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Any one of the wheels is in use, all guids are in use, or any one of the rules are in use.</exception>
        void Save();
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Any one of the wheels is in use, all guids are in use, or any one of the rules are in use.</exception>
        void SaveAsync();
    }
}
