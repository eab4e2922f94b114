/*
 * Base store for ordered media item rows, turning item contracts into rows through the subclass's
 * CreateRow. Inserts, sort-value updates and removals are only enqueued on the async command
 * manager. When each command runs, it converts the items, writes them through a repository with
 * recovery, and then requests a sync. Reads run at once in short-lived stateless sessions, and
 * lookups of MaxGuidLookup ids or more load every row and filter in memory instead of querying by
 * id.
 */
namespace DorlaBex.MediaLoader.Core.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NHibernate;

    using DorlaBex.Callezo.Core;
    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.Core.Persistence;
    using global::MediaLoader.Model;

    internal abstract class OrderedMediaItemTable<T> where T : OrderedItemRowBase
    {
        #region Constants and Fields

        /// <summary>
        /// Id count at or above which Retrieve stops putting the ids in the query and filters a
        /// full load instead: 499 ids are queried directly, 500 go through RetrieveBig.
        /// </summary>
        protected const int MaxGuidLookup = 500;

        private readonly IAsyncCommandManager _asyncCommandManager;

        /// <summary>
        /// Protected so subclasses can open their own stateless sessions for filtered queries.
        /// </summary>
        protected readonly ISessionFactory _sessionFactory;

        private readonly ISyncRequest _syncRequest;

        #endregion

        #region Constructors

        internal OrderedMediaItemTable(IAsyncCommandManager asyncCommandManager, ISessionFactory sessionFactory, ISyncRequest syncRequest)
        {
            Exception result = null;

            // The ?? chain throws for the first null argument only, checking sessionFactory before
            // syncRequest.
            result = ErrorGenerator.NullException(sessionFactory, "sessionFactory") ?? ErrorGenerator.NullException(syncRequest, "syncRequest");
            if (result != null)
                throw result;

            _asyncCommandManager = asyncCommandManager;
            _sessionFactory = sessionFactory;
            _syncRequest = syncRequest;
        }

        #endregion

        #region Public Methods

        public void Insert(IEnumerable<IOrderedMediaItem> newItems)
        {
            // ToList sits inside the lambda, so the caller's sequence is enumerated when the
            // queued command runs, not when Insert returns, and it must still hold the intended
            // items then; the same holds for UpdateSortValue and Remove.
            ActionCommand actionCommand = new ActionCommand(() => { ActionInsert(newItems.ToList()); });
            _asyncCommandManager.QuickEnqueue(actionCommand);
        }

        public void UpdateSortValue(IEnumerable<IOrderedMediaItem> changedItems)
        {
            ActionCommand actionCommand = new ActionCommand(() => { ActionUpdateSortValue(changedItems.ToList()); });
            _asyncCommandManager.QuickEnqueue(actionCommand);
        }

        public void Remove(IEnumerable<IOrderedMediaItem> itemsToRemove)
        {
            ActionCommand actionCommand = new ActionCommand(() => { ActionRemove(itemsToRemove.ToList()); });
            _asyncCommandManager.QuickEnqueue(actionCommand);
        }

        public virtual IEnumerable<T> Retrieve(IEnumerable<Guid> ids)
        {
            IEnumerable<T> result;
            // Materialised once so the count check and the query share one enumeration.
            var idLookup = ids.ToList();

            if (idLookup.Count >= MaxGuidLookup)
                return this.RetrieveBig(idLookup);

            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                result = new StatelessRepository<T>(session).Retrieve(idLookup);
            }

            return result;
        }

        public virtual IEnumerable<T> RetrieveBig(IEnumerable<Guid> ids)
        {
            // Every row is loaded first, and Distinct below keeps ToDictionary from throwing on a
            // repeated id.
            var results = this.RetrieveAll();
            // Duplicate IDs are collapsed before building the lookup, matching the direct query
            // path.
            var idLookup = ids.Distinct().ToDictionary(x => x, x => x);

            // The filter is lazy and runs when the caller enumerates; a subclass that overrides
            // RetrieveAll narrows the full load before this filter is applied.
            return results.Where(x => idLookup.ContainsKey(x.ItemId));
        }

        public virtual IEnumerable<T> RetrieveAll()
        {
            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                return new StatelessRepository<T>(session).RetrieveAll();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps an item contract to this table's row type; all three queued write paths build their
        /// rows through it.
        /// </summary>
        protected abstract T CreateRow(IOrderedMediaItem sourceItem);

        private void ActionInsert(IEnumerable<IOrderedMediaItem> newItems)
        {
            // A fresh repository is made for each queued command from the session factory.
            StatelessRepositoryWithRecovery<T> repository = new StatelessRepositoryWithRecovery<T>(_sessionFactory);
            repository.InsertWithRecovery(newItems.Select(x => this.CreateRow(x)));
            // Sync is requested only after the write call returns; if the write throws, no sync is
            // requested for that command.
            _syncRequest.RequestSync();
        }

        private void ActionUpdateSortValue(IEnumerable<IOrderedMediaItem> changedItems)
        {
            StatelessRepositoryWithRecovery<T> repository = new StatelessRepositoryWithRecovery<T>(_sessionFactory);
            repository.UpdateWithRecovery(changedItems.Select(x => this.CreateRow(x)));
            _syncRequest.RequestSync();
        }

        private void ActionRemove(IEnumerable<IOrderedMediaItem> itemsToRemove)
        {
            StatelessRepositoryWithRecovery<T> repository = new StatelessRepositoryWithRecovery<T>(_sessionFactory);
            repository.DeleteWithRecovery(itemsToRemove.Select(x => this.CreateRow(x)));
            _syncRequest.RequestSync();
        }

        //Not specific enough, fixes the exception but could leave out valid items for the wrong reasons
        private IEnumerable<IOrderedMediaItem> FindValidItems(IEnumerable<IOrderedMediaItem> itemsToFind)
        {
            IEnumerable<Guid> validIds = null;

            using (IStatelessSession session = _sessionFactory.OpenStatelessSession())
            {
                validIds =
                    new StatelessRepository<T>(session).Retrieve(itemsToFind.Select(x => x.OrderedItemId))
                        .Select(x => x.ItemId);
            }

            var foundItems = itemsToFind.Where(x => validIds.Contains(x.OrderedItemId)).ToList();
            return foundItems;
        }

        #endregion
    }
}
