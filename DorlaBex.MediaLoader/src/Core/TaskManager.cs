/*
 * Holds every stored task in a tracking collection loaded from the unit of work during
 * construction, and lets callers add, look up and remove tasks. It also answers removal queries
 * sent over the message publisher. Removing a clockwheel is vetoed while a switch-playblock task
 * refers to it. Removing a task first asks other subscribers whether it may go. Dispose
 * unregisters the clockwheel handler, ending the manager's part in those queries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;

using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class TaskManager : ITaskManager, IDisposable
    {
        private UnitOfWork _unitOfWork;
        private readonly MessagePublisher _messagePublisher;

        private TrackingCollection<Task> _tasks;

        public IEnumerable<ITask> Tasks
        {
            get { return _tasks.Cast<ITask>(); }
        }

        private static Type[] TASK_CONFIG_TYPES = new Type[]
        {
            typeof(SwitchPlayblockTaskConfig),
            typeof(PlaylistTaskConfig),
            typeof(QueueSettingTaskConfig),
            typeof(ChangeRequestTaskConfig),
            typeof(AddUrlTaskConfig),
            typeof(EnqueueUsingLogicConfig)
        };

        public IEnumerable<Type> ConfigurableTaskTypes
        {
            get { return TASK_CONFIG_TYPES; }
        }

        private void RemoveClockwheelQuery(RemoveOperationQuery<IClockwheel> removeQuery)
        {
            // Matches the exact type, so a class derived from SwitchPlayblockTaskConfig is not
            // counted here.
            var afterIdSwitchTasks = Tasks.Where(x => x.TaskConfig.GetType() == typeof(SwitchPlayblockTaskConfig)).Select(y => y.TaskConfig as SwitchPlayblockTaskConfig);
            if (afterIdSwitchTasks.Any(z => z.ClockwheelId == removeQuery.ItemToRemove.ClockwheelId) == true)
            {
                // For example, a switch task whose ClockwheelId is X blocks removing clockwheel X.
                removeQuery.AbortRemove();
            }
        }

        public TaskManager(UnitOfWork unitOfWork, MessagePublisher messagePublisher)
        {
            _unitOfWork = unitOfWork;
            _messagePublisher = messagePublisher;

            // The same handler delegate is passed to Unregister in Dispose.
            _messagePublisher.Register<RemoveOperationQuery<IClockwheel>>(typeof(IClockwheel), RemoveClockwheelQuery);

            Load();
        }

        public ITask Add(ITaskConfig taskConfig, string description)
        {
            // The summary is copied from the config once, at the moment the task is added.
            var task = new Task(Guid.NewGuid()) { Description = description, TaskConfig = taskConfig, Summary = taskConfig.Summary };
            _tasks.Add(task);
            return task;
        }

        public ITask Add()
        {
            var task = new Task(Guid.NewGuid());
            _tasks.Add(task);
            return task;
        }

        public ITask Retrieve(Guid taskId)
        {
            // Gives null when no task has this id.
            var task = _tasks.FirstOrDefault(x => x.TaskId == taskId);
            return task;
        }

        public void Remove(Guid taskId)
        {
            var task = Retrieve(taskId);
            var query = new RemoveOperationQuery<ITask>(task);
            // Subscribers may call AbortRemove on the query, which makes CanRemove false before
            // the check below.
            _messagePublisher.Publish(typeof(ITask), query);

            if (query.CanRemove == false)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Task '{0} belongs to a Scheduled Event and thus can not be removed", task.Description));
            }

            // Remove the task
            _tasks.Remove(_tasks.FirstOrDefault(x => x.TaskId == taskId));
        }

        private void Load()
        {
            var repository = _unitOfWork.CreateRepository<Task>();
            // Tasks added or removed later go through this tracking list built from all stored
            // tasks.
            _tasks = _unitOfWork.CreateTrackingList(repository.RetrieveAll());
        }

        #region IDisposable Members

        public void Dispose()
        {
            _messagePublisher.Unregister<RemoveOperationQuery<IClockwheel>>(typeof(IClockwheel), RemoveClockwheelQuery);
        }

        #endregion
    }
}
