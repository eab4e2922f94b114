/*
 * A message carrying the id of a scheduled event; the id may be null and is set only at
 * construction.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;

    public class ScheduledEventMessage
    {

        public Guid? ScheduledEventId { get; private set; }

        public ScheduledEventMessage(Guid? scheduledEventId)
        {
            this.ScheduledEventId = scheduledEventId;
        }

    }
}
