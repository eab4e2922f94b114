/*
 * Keeps an in-memory history of played items, capped at MaxHistoryItems and ordered by DatePlayed.
 * The constructor queues an asynchronous load of the newest rows. It also subscribes to entity
 * update messages, so each added history item is read by id and cached. Every load goes through
 * CacheItems, which caches and then trims the oldest entries. Cache changes are raised again as
 * this object's Changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using NHibernate;
using NHibernate.Criterion;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.InstanceCaches;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class HistoryList : IHistoryList
    {
        public const int MaxHistoryItems = 1000;
        private readonly ISessionFactory _sessionFactory;
        private readonly IInstanceCache<IHistoryItemImmutable> _historyItemCache;

        public HistoryList(MessagePublisher messagePublisher, IAsyncCommandManager asyncCommandManager,
                           ISessionFactory sessionFactory)
        {
            // The ?? chain yields the exception for the first null argument, so only that argument
            // is reported.
            var ex = asyncCommandManager.NullException("asyncCommandManager") ??
                     sessionFactory.NullException("sessionFactory");
            if (ex != null) throw ex;

            _sessionFactory = sessionFactory;
            _historyItemCache = new HistoryItemCache();
            // Raises cache changes again through Changed, with this list as the sender.
            _historyItemCache.Changed += HistoryItemCache_Changed;
            messagePublisher.Register<EntityUpdateEvent>(typeof (IHistoryItemImmutable), HistoryChangedMessage);
            // The initial load runs on the command queue, so RetrieveItems may return fewer items,
            // or none, until it has run.
            asyncCommandManager.QuickEnqueue(new ActionCommand(InitialLoadFromDatabase));
        }

        private void HistoryItemCache_Changed(object sender, SetChangedEventArgs<IHistoryItemImmutable> e)
        {
            var eh = Changed;
            if (eh != null) eh(this, e);
        }

        private void HistoryChangedMessage(EntityUpdateEvent eventData)
        {
            // Only Add messages are handled; Remove and Update messages end in an exception.
            if (eventData.ChangeType == DirtyType.Remove || eventData.ChangeType == DirtyType.Update)
                throw new InvalidOperationException(
                    "Unexpected! We do not expect to EVER  Remove/Update history items");

            if (eventData.ChangeType == DirtyType.Add) LoadFromDatabase(eventData.ChangedItemIds);
        }

        #region IHistoryList Members

        public event EventHandler<SetChangedEventArgs<IHistoryItemImmutable>> Changed;

        public IEnumerable<IHistoryItemImmutable> RetrieveItems()
        {
            // Oldest first, by DatePlayed.
            return _historyItemCache.RetrieveAll().OrderBy(x => x.DatePlayed);
        }
        #endregion

        private void TrimToMax()
        {
            // Example: with 1003 cached items, excessCount is 3, and the three items with the
            // earliest DatePlayed are evicted.
            var excessCount = _historyItemCache.Count - MaxHistoryItems;
            if (excessCount > 0)
            {
                var cachedItemsToRemove = _historyItemCache.RetrieveAll().OrderBy(x => x.DatePlayed).Take(excessCount);
                _historyItemCache.Evict(cachedItemsToRemove);
            }
        }

        #region Loading from Database
        private void InitialLoadFromDatabase()
        {
            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                // Sorts newest first so that the 1000-row limit keeps the most recent plays.
                var allItems = session.CreateCriteria<HistoryItemImmutable>()
                    .AddOrder(Order.Desc("DatePlayed"))
                    .SetMaxResults(MaxHistoryItems).List();

                CacheItems(allItems.Cast<IHistoryItemImmutable>());
            }
        }

        private void LoadFromDatabase(IEnumerable<Guid> itemIds)
        {
            IEnumerable<HistoryItemImmutable> itemsToLoad = null;
            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                var repository = new StatelessRepository<HistoryItemImmutable>(session);
                itemsToLoad = repository.Retrieve(itemIds);
            }
            // An empty or null result skips caching, so Changed is not raised for it.
            if (itemsToLoad != null && itemsToLoad.Count() > 0)
            {
                CacheItems(itemsToLoad.Cast<IHistoryItemImmutable>());
            }
        }

        private void CacheItems(IEnumerable<IHistoryItemImmutable> itemsToLoad)
        {
            _historyItemCache.Cache(itemsToLoad);
            // Trimming after caching keeps the cap after each batch of new items.
            TrimToMax();
        }
        #endregion
    }
}
