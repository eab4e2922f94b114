using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NHibernate;
using MediaLoader.Model;
using MediaLoader.Model.Defaults;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The station's playblocks, separation rules, tasks and scheduled events held in memory as
    /// read-only items, with the queue loop, failover and active playblock settings. Changes saved
    /// through Edit() or brought in by the synchronizer reach it as entity update messages, and it
    /// reloads what they name.
    /// </summary>
    internal sealed class ScheduleAndRotationManagerReadOnly : IScheduleAndRotationManagerReadOnly
    {
        private const string ActiveClockwheelProperty = "ActiveClockwheel";
        private const string LoopQueuePlaylistProperty = "LoopQueuePlaylist";
        private const string EnableFailoverLogicProperty = "EnableFailoverLogic";

        /// <summary>
        /// Every entity and collection an edit session can write. Line item and event task sets are
        /// reported under the IEnumerable types, as the synchronizer does.
        /// </summary>
        private static readonly Type[] ExpectedTypes =
            new[]
            {
                typeof(IClockwheel), typeof(IClockwheelLineItem), typeof(IEnumerable<IClockwheelLineItem>),
                typeof(ISeparationRule), typeof(ITask),
                typeof(IScheduledEvent), typeof(IScheduledEventTask), typeof(IEnumerable<IScheduledEventTask>)
            };

        private readonly ISessionFactory _sessionFactory;
        private readonly IAsyncCommandManager _asyncCommandManager;
        private readonly MessagePublisher _messagePublisher;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;
        private readonly ICategoryManager _categoryManager;

        private readonly IInstanceCache<IClockwheelReadOnly> _clockwheelCache = new ClockwheelCache();
        private readonly IInstanceCache<IClockwheelLineItemReadOnly> _clockwheelLineItemCache = new ClockwheelLineItemCache();
        private readonly IInstanceCache<ISeparationRuleReadOnly> _separationRuleCache = new SeparationRuleCache();
        private readonly IInstanceCache<ITaskReadOnly> _taskCache = new TaskCache();
        private readonly IInstanceCache<IScheduledEventReadOnly> _scheduledEventCache = new ScheduledEventCache();

        private readonly ITypedSharedSetting<Guid> _activeClockwheel;
        private readonly ITypedSharedSetting<bool> _loopQueuePlaylist;
        private readonly ITypedSharedSetting<bool> _enableFailoverLogic;

        private readonly object _clockwheelLoadLocker = new object();
        private readonly object _scheduledEventLoadLocker = new object();

        public ScheduleAndRotationManagerReadOnly(ISessionFactory sessionFactory, IAsyncCommandManager asyncCommandManager,
                                                  MessagePublisher messagePublisher, UnitOfWorkFactory unitOfWorkFactory,
                                                  SharedSettingManager sharedSettingManager, ICategoryManager categoryManager)
        {
            var ex = sessionFactory.NullException("sessionFactory") ??
                     asyncCommandManager.NullException("asyncCommandManager") ??
                     messagePublisher.NullException("messagePublisher") ??
                     unitOfWorkFactory.NullException("unitOfWorkFactory") ??
                     sharedSettingManager.NullException("sharedSettingManager") ??
                     categoryManager.NullException("categoryManager");
            if (ex != null) throw ex;

            _sessionFactory = sessionFactory;
            _asyncCommandManager = asyncCommandManager;
            _messagePublisher = messagePublisher;
            _unitOfWorkFactory = unitOfWorkFactory;
            _categoryManager = categoryManager;

            // The defaults are those the station database is created with.
            _activeClockwheel = new GuidTypedSharedSetting(sharedSettingManager.FindOrCreate(SettingKeys.ActiveClockwheel, Guid.Empty.ToString()));
            _loopQueuePlaylist = new BoolTypedSharedSetting(sharedSettingManager.FindOrCreate(SettingKeys.LoopQueuePlaylist, Boolean.FalseString));
            _enableFailoverLogic = new BoolTypedSharedSetting(sharedSettingManager.FindOrCreate(SettingKeys.EnableFailoverLogic, Boolean.TrueString));
            _activeClockwheel.Changed += (sender, e) => RaisePropertyChanged(ActiveClockwheelProperty);
            _loopQueuePlaylist.Changed += (sender, e) => RaisePropertyChanged(LoopQueuePlaylistProperty);
            _enableFailoverLogic.Changed += (sender, e) => RaisePropertyChanged(EnableFailoverLogicProperty);

            _messagePublisher.Register<EntityUpdateEvent>(typeof(ISeparationRule), SeparationRuleChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(ITask), TaskChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IClockwheel), ClockwheelChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IClockwheelLineItem), ClockwheelChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IEnumerable<IClockwheelLineItem>), ClockwheelChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IScheduledEvent), ScheduledEventChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IScheduledEventTask), ScheduledEventChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IEnumerable<IScheduledEventTask>), ScheduledEventChangedMessage);

            // Rules first, since the playblocks' line items refer to them.
            LoadSeparationRules();
            LoadTasks();
            LoadClockwheels();
            LoadScheduledEvents();
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<SetChangedEventArgs<ISeparationRuleReadOnly>> SeparationRuleSetChanged
        {
            add { _separationRuleCache.Changed += value; }
            remove { _separationRuleCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<IClockwheelReadOnly>> ClockwheelSetChanged
        {
            add { _clockwheelCache.Changed += value; }
            remove { _clockwheelCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<ITaskReadOnly>> TaskSetChanged
        {
            add { _taskCache.Changed += value; }
            remove { _taskCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<IScheduledEventReadOnly>> ScheduledEventSetChanged
        {
            add { _scheduledEventCache.Changed += value; }
            remove { _scheduledEventCache.Changed -= value; }
        }

        #endregion

        #region IScheduleAndRotationManagerReadOnly

        public IEnumerable<IClockwheelReadOnly> Clockwheels
        {
            get { return _clockwheelCache.RetrieveAll(); }
        }

        public IEnumerable<ISeparationRuleReadOnly> SeparationRules
        {
            get { return _separationRuleCache.RetrieveAll(); }
        }

        public IEnumerable<ITaskReadOnly> Tasks
        {
            get { return _taskCache.RetrieveAll(); }
        }

        public IEnumerable<IScheduledEventReadOnly> ScheduledEvents
        {
            get { return _scheduledEventCache.RetrieveAll(); }
        }

        /// <summary>
        /// Null when the stored id names no loaded playblock. Setting null stores an empty id.
        /// </summary>
        public IClockwheelReadOnly ActiveClockwheel
        {
            get { return _clockwheelCache.Retrieve(_activeClockwheel.Value); }
            set { _activeClockwheel.Value = value == null ? Guid.Empty : value.ClockwheelId; }
        }

        public bool LoopQueuePlaylist
        {
            get { return _loopQueuePlaylist.Value; }
            set { _loopQueuePlaylist.Value = value; }
        }

        public bool EnableFailoverLogic
        {
            get { return _enableFailoverLogic.Value; }
            set { _enableFailoverLogic.Value = value; }
        }

        /// <summary>
        /// Opens a unit of work; the returned manager ends it when disposed.
        /// </summary>
        public IScheduleAndRotationManager Edit()
        {
            var unitOfWork = _unitOfWorkFactory.NewUnitOfWork(ExpectedTypes);
            return new ScheduleAndRotationManager(unitOfWork, _messagePublisher, _asyncCommandManager, _activeClockwheel.Value);
        }

        public IEnumerable<IScheduledEventReadOnly> RetrieveScheduledEventsForPeriod(DateTime periodStart, DateTime periodEnd)
        {
            return _scheduledEventCache.RetrieveAll().Where(x => x.IsInPeriod(periodStart, periodEnd)).ToList();
        }

        #endregion

        #region Loading

        private void LoadSeparationRules()
        {
            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                _separationRuleCache.Cache(new StatelessRepository<SeparationRuleReadOnly>(stateless).RetrieveAll().Cast<ISeparationRuleReadOnly>().ToList());
            }
        }

        private void LoadTasks()
        {
            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                _taskCache.Cache(new StatelessRepository<TaskReadOnly>(stateless).RetrieveAll().Cast<ITaskReadOnly>().ToList());
            }
        }

        /// <summary>
        /// Reads every playblock with its line items and refreshes the cache from them; playblocks
        /// no longer stored are evicted. A read-only session is used because the line items are a
        /// collection, which a stateless session does not load.
        /// </summary>
        private void LoadClockwheels()
        {
            lock (_clockwheelLoadLocker)
            {
                List<ClockwheelRow> rows;
                using (var session = _sessionFactory.OpenSession())
                {
                    session.DefaultReadOnly = true;
                    rows = new Repository<ClockwheelRow>(session).RetrieveAll().ToList();
                }

                var latest = rows.Select(CreateClockwheel).ToList();
                _clockwheelCache.Cache(latest);

                var latestIds = new HashSet<Guid>(latest.Select(x => x.ClockwheelId));
                _clockwheelCache.Evict(_clockwheelCache.RetrieveAll().Where(x => !latestIds.Contains(x.ClockwheelId)).ToList());

                var lineItemIds = new HashSet<Guid>(rows.SelectMany(x => x.LineItems).Select(x => x.ClockwheelLineItemId));
                _clockwheelLineItemCache.Evict(_clockwheelLineItemCache.RetrieveAll().Where(x => !lineItemIds.Contains(x.ClockwheelLineItemId)).ToList());
            }
        }

        /// <summary>
        /// Line items come from their cache, so a refreshed playblock keeps the instances of line
        /// items that did not change.
        /// </summary>
        private IClockwheelReadOnly CreateClockwheel(ClockwheelRow row)
        {
            var lineItems = row.LineItems
                .Select(x => (IClockwheelLineItemReadOnly)new ClockwheelLineItemReadOnly(x.ClockwheelLineItemId, _categoryManager.FindById(x.CategoryId), RetrieveSeparationRule(x.SeparationRuleId), x.SelectionLogicType))
                .ToList();

            return new ClockwheelReadOnly(row.ClockwheelId, row.Name, _clockwheelLineItemCache.Cache(lineItems).ToList());
        }

        /// <summary>
        /// A rule saved in the same commit as the playblock using it may not be cached yet, so it
        /// is read then.
        /// </summary>
        private ISeparationRuleReadOnly RetrieveSeparationRule(Guid separationRuleId)
        {
            var rule = _separationRuleCache.Retrieve(separationRuleId);
            if (rule == null)
            {
                using (var stateless = _sessionFactory.OpenStatelessSession())
                {
                    rule = _separationRuleCache.Cache(new StatelessRepository<SeparationRuleReadOnly>(stateless).Retrieve(new[] { separationRuleId }).Cast<ISeparationRuleReadOnly>().ToList()).FirstOrDefault();
                }
            }
            return rule;
        }

        /// <summary>
        /// Reads every scheduled event with its tasks, as LoadClockwheels does for playblocks.
        /// </summary>
        private void LoadScheduledEvents()
        {
            lock (_scheduledEventLoadLocker)
            {
                List<IScheduledEventReadOnly> latest;
                using (var session = _sessionFactory.OpenSession())
                {
                    session.DefaultReadOnly = true;
                    latest = new Repository<ScheduledEventReadOnly>(session).RetrieveAll().Cast<IScheduledEventReadOnly>().ToList();
                }

                _scheduledEventCache.Cache(latest);

                var latestIds = new HashSet<Guid>(latest.Select(x => x.ScheduledEventId));
                _scheduledEventCache.Evict(_scheduledEventCache.RetrieveAll().Where(x => !latestIds.Contains(x.ScheduledEventId)).ToList());
            }
        }

        #endregion

        #region Entity update messages

        private void SeparationRuleChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _separationRuleCache.Evict(eventData.ChangedItemIds);
            }
            else
            {
                using (var stateless = _sessionFactory.OpenStatelessSession())
                {
                    _separationRuleCache.Cache(new StatelessRepository<SeparationRuleReadOnly>(stateless).Retrieve(eventData.ChangedItemIds).Cast<ISeparationRuleReadOnly>().ToList());
                }
            }
        }

        /// <summary>
        /// Scheduled events show their tasks' descriptions, so they are read again too.
        /// </summary>
        private void TaskChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _taskCache.Evict(eventData.ChangedItemIds);
            }
            else
            {
                using (var stateless = _sessionFactory.OpenStatelessSession())
                {
                    _taskCache.Cache(new StatelessRepository<TaskReadOnly>(stateless).Retrieve(eventData.ChangedItemIds).Cast<ITaskReadOnly>().ToList());
                }
                LoadScheduledEvents();
            }
        }

        /// <summary>
        /// The ids may name playblocks or line items, so every playblock is read again.
        /// </summary>
        private void ClockwheelChangedMessage(EntityUpdateEvent eventData)
        {
            LoadClockwheels();
            // The stored id may now name a playblock that was just added or removed.
            RaisePropertyChanged(ActiveClockwheelProperty);
        }

        /// <summary>
        /// The ids may name events or event tasks, so every event is read again.
        /// </summary>
        private void ScheduledEventChangedMessage(EntityUpdateEvent eventData)
        {
            LoadScheduledEvents();
        }

        #endregion

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
