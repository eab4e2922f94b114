/*
 * Task entry in a scheduled event, ordered by a settable double sort value.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IScheduledEventTask
    {
        Guid ScheduledEventTaskId { get; }
        double SortValue { get; set; }
        ITaskReadOnly Task { get; }
    }
}
