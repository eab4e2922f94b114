/*
 * Editable scheduled event store: add an event with or without a start date, retrieve one by
 * identifier or clear them all. Update and Remove take a SeriesSplitMode that chooses how a
 * repeating series is split. The store is IDisposable, so its owner must dispose it.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IScheduledEventManager : IDisposable
    {
        IEnumerable<IScheduledEvent> ScheduledEvents { get; }

        IScheduledEvent Add();
        IScheduledEvent Add(DateTime dateStart);
        /// <summary>
        /// Removes all scheduled events
        /// </summary>
        void Clear();
        IScheduledEvent Retrieve(Guid scheduledEventId);
        void Update(IScheduledEvent scheduledEvent, DateTime instanceDate, SeriesSplitMode splitMode);
        void Remove(Guid scheduledEventId, SeriesSplitMode splitMode);
    }
}
