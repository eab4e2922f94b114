using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// One edit session over playblocks, separation rules, tasks and scheduled events, all loaded
    /// in one unit of work. Save writes every change in one transaction; Dispose ends the session,
    /// and anything not saved by then is dropped.
    /// </summary>
    internal sealed class ScheduleAndRotationManager : IScheduleAndRotationManager
    {
        private readonly UnitOfWork _unitOfWork;
        private readonly IAsyncCommandManager _commandManager;
        private readonly ClockwheelManager _clockwheelManager;
        private readonly SeparationRuleManager _separationRuleManager;
        private readonly TaskManager _taskManager;
        private readonly ScheduledEventManager _scheduledEventManager;
        private readonly List<ICategoryReadOnly> _categories;
        private readonly List<ITaskReadOnly> _tasks;
        private bool _asyncSaveSubmitted;

        /// <summary>
        /// The categories and tasks come from the same session as the line items and event tasks
        /// that refer to them, so the references written on Save are this session's instances.
        /// </summary>
        public ScheduleAndRotationManager(UnitOfWork unitOfWork, MessagePublisher messagePublisher, IAsyncCommandManager commandManager, Guid activeClockwheelId)
        {
            _unitOfWork = unitOfWork;
            _commandManager = commandManager;

            _separationRuleManager = new SeparationRuleManager(unitOfWork, messagePublisher);
            _clockwheelManager = new ClockwheelManager(unitOfWork, messagePublisher, this);
            _taskManager = new TaskManager(unitOfWork, messagePublisher);
            _scheduledEventManager = new ScheduledEventManager(unitOfWork, messagePublisher);

            // Folders hold no media items, so a line item cannot pick from them.
            _categories = unitOfWork.CreateRepository<CategoryReadOnly>().RetrieveAll()
                .Where(x => x.CategoryType != CategoryType.Folder)
                .OrderBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase)
                .Cast<ICategoryReadOnly>()
                .ToList();
            _tasks = unitOfWork.CreateRepository<TaskReadOnly>().RetrieveAll().Cast<ITaskReadOnly>().ToList();

            // The active playblock of the station, which the clockwheel manager refuses to remove.
            SelectedClockwheel = _clockwheelManager.Retrieve(activeClockwheelId);
        }

        #region IScheduleAndRotationManager Members

        public IClockwheelManager ClockwheelManager
        {
            get { return _clockwheelManager; }
        }

        public ISeparationRuleManager SeparationRuleManager
        {
            get { return _separationRuleManager; }
        }

        public ITaskManager TaskManager
        {
            get { return _taskManager; }
        }

        public IScheduledEventManager ScheduledEventManager
        {
            get { return _scheduledEventManager; }
        }

        public IEnumerable<ICategoryReadOnly> Categories
        {
            get { return _categories; }
        }

        public IEnumerable<ITaskReadOnly> Tasks
        {
            get { return _tasks; }
        }

        public IClockwheel SelectedClockwheel { get; set; }

        public void Save()
        {
            _unitOfWork.Commit();
        }

        /// <summary>
        /// May be called once; nothing in this session should change afterwards.
        /// </summary>
        public void SaveAsync()
        {
            _unitOfWork.CommitAsync();
            _asyncSaveSubmitted = true;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _scheduledEventManager.Dispose();
            _taskManager.Dispose();
            _clockwheelManager.Dispose();

            // A queued save still needs the session, so it is closed behind the save on the same
            // queue.
            if (_asyncSaveSubmitted)
                _commandManager.QuickEnqueue(new ActionCommand(_unitOfWork.Dispose));
            else
                _unitOfWork.Dispose();
        }

        #endregion
    }
}
