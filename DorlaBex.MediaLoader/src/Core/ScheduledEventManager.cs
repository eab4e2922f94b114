using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Holds the station's scheduled events in a tracking list of the given unit of work, so added
    /// and removed events are written when it commits. Blocks removal of tasks that an event still
    /// runs. Dispose must be called to drop the task handler registered in the constructor.
    /// </summary>
    internal sealed class ScheduledEventManager : IScheduledEventManager
    {
        private readonly UnitOfWork _unitOfWork;
        private readonly MessagePublisher _messagePublisher;
        private TrackingCollection<ScheduledEvent> _scheduledEvents;

        public ScheduledEventManager(UnitOfWork unitOfWork, MessagePublisher messagePublisher)
        {
            _unitOfWork = unitOfWork;
            _messagePublisher = messagePublisher;

            // The task manager publishes this query before it removes a task.
            _messagePublisher.Register<RemoveOperationQuery<ITask>>(typeof(ITask), RemoveTaskQuery);

            Load();
        }

        /// <summary>
        /// Tasks are matched by id, since the events hold read-only copies of them.
        /// </summary>
        private void RemoveTaskQuery(RemoveOperationQuery<ITask> removeQuery)
        {
            var taskId = removeQuery.ItemToRemove.TaskId;
            if (_scheduledEvents.Any(x => x.Tasks.Any(t => t.TaskId == taskId)))
            {
                removeQuery.AbortRemove();
            }
        }

        private void Load()
        {
            var repository = _unitOfWork.CreateRepository<ScheduledEvent>();
            _scheduledEvents = _unitOfWork.CreateTrackingList(repository.RetrieveAll());
        }

        #region IScheduledEventManager Members

        public IEnumerable<IScheduledEvent> ScheduledEvents
        {
            get { return _scheduledEvents.Cast<IScheduledEvent>(); }
        }

        /// <summary>
        /// A new event starts now.
        /// </summary>
        public IScheduledEvent Add()
        {
            return Add(DateTime.UtcNow);
        }

        public IScheduledEvent Add(DateTime dateStart)
        {
            var scheduledEvent = new ScheduledEvent { DateStart = dateStart };
            _scheduledEvents.Add(scheduledEvent);
            return scheduledEvent;
        }

        public void Clear()
        {
            _scheduledEvents.Clear();
        }

        /// <summary>
        /// Returns null when no loaded event has this id.
        /// </summary>
        public IScheduledEvent Retrieve(Guid scheduledEventId)
        {
            return _scheduledEvents.FirstOrDefault(x => x.ScheduledEventId == scheduledEventId);
        }

        /// <summary>
        /// The event's changes are tracked by the unit of work; in series mode they apply to the
        /// whole series, so instanceDate does not narrow them.
        /// </summary>
        public void Update(IScheduledEvent scheduledEvent, DateTime instanceDate, SeriesSplitMode splitMode)
        {
            if (scheduledEvent == null)
                throw new ArgumentNullException("scheduledEvent");

            if (!_scheduledEvents.Contains(scheduledEvent as ScheduledEvent))
                throw new ItemNotFoundException("Scheduled event not found");
        }

        /// <summary>
        /// Removes the whole series; its event tasks are deleted with it. An unknown id is ignored.
        /// </summary>
        public void Remove(Guid scheduledEventId, SeriesSplitMode splitMode)
        {
            _scheduledEvents.Remove(_scheduledEvents.FirstOrDefault(x => x.ScheduledEventId == scheduledEventId));
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _messagePublisher.Unregister<RemoveOperationQuery<ITask>>(typeof(ITask), RemoveTaskQuery);
        }

        #endregion
    }
}
