/*
 * Keeps an in-memory view of recent server log entries, capped at 1000. The constructor subscribes
 * to cache changes, registers for entity update messages and loads up to 1000 entries from the
 * last day. Each insert message reloads the named entries through a stateless session and caches
 * them. After every load the oldest entries are evicted down to the cap. Cache changes are
 * re-raised through Changed, while update or remove messages throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class ServerLogEntryList : IServerLogEntryList
    {
        #region fields and constructor

        /// <summary>
        /// The cap is applied both to the initial query and by TrimToMax after every cache load.
        /// </summary>
        public const int MaxServerLogEntryItems = 1000;

        private readonly ISessionFactory _sessionFactory;
        private readonly IInstanceCache<IServerLogEntryReadOnly> _serverLogEntryCache;

        public ServerLogEntryList(MessagePublisher messagePublisher, IAsyncCommandManager asyncCommandManager,
            ISessionFactory sessionFactory)
        {
            // Only these two arguments are checked; a null messagePublisher fails at the Register
            // call below.
            var argumentNullException = ErrorGenerator.NullException(asyncCommandManager, "asyncCommandManager") ??
                                        ErrorGenerator.NullException(sessionFactory, "sessionFactory");

            if (argumentNullException != null)
            {
                throw argumentNullException;
            }

            _sessionFactory = sessionFactory;
            _serverLogEntryCache = new ServerLogEntryCache();
            _serverLogEntryCache.Changed += ServerLogEntryCacheChangedEventHandler;

            messagePublisher.Register<EntityUpdateEvent>(typeof(IServerLogEntryReadOnly), ServerLogEntryChangedMessage);

            InitialLoadFromDatabase();
        }

        #endregion

        #region call back handlers for cache and message bus

        private void ServerLogEntryCacheChangedEventHandler(
            object sender,
            SetChangedEventArgs<IServerLogEntryReadOnly> e)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if
            // the last subscriber detaches in between.
            var handler = Changed;
            if (handler != null)
                handler(this, e);
        }

        private void ServerLogEntryChangedMessage(EntityUpdateEvent eventData)
        {
            // Log entries are treated as append-only; an update or remove message is an error
            // rather than something to sync.
            if (eventData.ChangeType == DirtyType.Remove || eventData.ChangeType == DirtyType.Update)
            {
                throw new InvalidOperationException(
                    "Unexpected! We do not expect to EVER Remove/Update server event log items");
            }

            if (eventData.ChangeType == DirtyType.Insert)
            {
                LoadFromDatabase(eventData.ChangedItemIds);
            }
        }

        #endregion

        #region IServerLogEntryList

        /// <summary>
        /// Observers should register with this event to recieve notifications
        /// that the list has changed.
        /// </summary>
        public event EventHandler<SetChangedEventArgs<IServerLogEntryReadOnly>> Changed;

        /// <summary>
        /// Returns all items in the list
        /// </summary>
        public IEnumerable<IServerLogEntryReadOnly> RetrieveAll()
        {
            return _serverLogEntryCache.RetrieveAll().OrderBy(x => x.LoggedDate);
        }

        #endregion

        public IEnumerable<IServerLogEntryReadOnly> RetrieveItems(int maximum)
        {
            // Takes the oldest entries, not the newest: with 1000 cached and a maximum of 10, the
            // 10 earliest LoggedDate values come back.
            return _serverLogEntryCache.RetrieveAll().OrderBy(x => x.LoggedDate).Take(maximum);
        }

        #region private methods

        private void TrimToMax()
        {
            // With 1030 cached entries, overMax is 30, so the 30 oldest by LoggedDate are evicted;
            // at or below 1000 nothing is removed.
            var overMax = _serverLogEntryCache.Count - MaxServerLogEntryItems;

            if (overMax > 0)
            {
                var itemsToRemove = _serverLogEntryCache.RetrieveAll()
                    .OrderBy(x => x.LoggedDate)
                    .Take(overMax);

                _serverLogEntryCache.Evict(itemsToRemove);
            }
        }

        private void InitialLoadFromDatabase()
        {
            IList itemsAsList;
            using (var statelessSession = _sessionFactory.OpenStatelessSession())
            {
                // Newest-first ordering with the row limit keeps the most recent 1000 entries from
                // the 24 hours before the current UTC time.
                itemsAsList = statelessSession.CreateCriteria<ServerLogEntryReadOnly>()
                    .Add(Restrictions.Ge("LoggedDate", DateTime.UtcNow.AddDays(-1)))
                    .AddOrder(Order.Desc("LoggedDate"))
                    .SetMaxResults(MaxServerLogEntryItems)
                    .List();
            }

            IEnumerable<IServerLogEntryReadOnly> itemsToLoad = itemsAsList.Cast<IServerLogEntryReadOnly>();

            CacheItems(itemsToLoad);
        }

        private void LoadFromDatabase(IEnumerable<Guid> itemIds)
        {
            IEnumerable<ServerLogEntryReadOnly> loadedItems = null;
            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                loadedItems = new StatelessRepository<ServerLogEntryReadOnly>(session).Retrieve(itemIds);
            }

            // Only a non-empty result reaches the cache, so an empty reload neither caches nor
            // trims.
            if (loadedItems != null && loadedItems.Count() != 0)
            {
                CacheItems(loadedItems.Cast<IServerLogEntryReadOnly>());
            }
        }

        private void CacheItems(IEnumerable<IServerLogEntryReadOnly> itemsToLoad)
        {
            _serverLogEntryCache.Cache(itemsToLoad);
            TrimToMax();
        }

        #endregion
    }
}
