/*
 * Wraps one NHibernate session for a batch of changes and commits them either at once or through
 * an async command queue. The session is opened with an interceptor that is given two lists;
 * recovery and publishing read those lists as the record of entities changed during the flush.
 * Commit writes the added and removed items of every tracking collection created here, raises
 * BeforeCommit, flushes and commits, then publishes grouped change events and requests a sync. On
 * referential-integrity or stale-state failures it replays the recorded changes in fresh sessions,
 * dropping changes whose rows are gone, until one replay commits or nothing is left.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;
using log4net;
using MediaLoader.Model;
using NHibernate;
using NHibernate.Metadata;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    internal sealed class UnitOfWork : IDisposable
    {
        /// <summary>
        /// Logger named after the declaring type.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly ISessionFactory _sessionFactory;
        private readonly ISession _session;
        private readonly MessagePublisher _messagePublisher;
        private readonly IAsyncCommandManager _commandManager;
        /// <summary>
        /// Shared with the session interceptor, and emptied after each publish or recovery
        /// snapshot.
        /// </summary>
        private readonly List<DirtyObject> _dirtyEntities;
        private readonly List<object> _preFlushEntities;

        /// <summary>
        /// Filled only by CreateTrackingList and walked in registration order at commit.
        /// </summary>
        private readonly List<ITrackingCollection> _trackingCollections;
        /// <summary>
        /// Every dirty entity must be an instance of an expected or an ignored type, or publishing
        /// throws.
        /// </summary>
        private readonly List<Type> _expectedTypes;
        private readonly List<Type> _ignoredTypes;

        private ISyncRequest _syncRequest;
        /// <summary>
        /// Set before the async commit is queued, so a second CommitAsync or any Commit call fails
        /// even if the queued commit has not yet run.
        /// </summary>
        private bool _asyncCommitSubmitted;

        public UnitOfWork(ISessionFactory sessionFactory, MessagePublisher messagePublisher,
            IEnumerable<Type> expectedTypes, ISyncRequest syncRequest, IEnumerable<Type> ignoredTypes = null)
        {
            var exception = ErrorGenerator.NullException(sessionFactory, "sessionFactory")
                            ?? ErrorGenerator.NullException(messagePublisher, "messagePublisher")
                            ?? ErrorGenerator.NullException(expectedTypes, "expectedTypes")
                            ?? ErrorGenerator.NullException(syncRequest, "synRequest");

            if (exception != null)
            {
                throw exception;
            }

            _sessionFactory = sessionFactory;
            _messagePublisher = messagePublisher;
            _dirtyEntities = new List<DirtyObject>();
            _preFlushEntities = new List<object>();
            // Both lists must exist before this call because the interceptor receives them here.
            _session = _sessionFactory.OpenSession(new DBUpdateIntercepter(_dirtyEntities, _preFlushEntities));
            _trackingCollections = new List<ITrackingCollection>();
            _expectedTypes = expectedTypes.ToList();
            // A null ignored-types argument means no type is ignored.
            _ignoredTypes = (ignoredTypes ?? Enumerable.Empty<Type>()).ToList();
            _syncRequest = syncRequest;
        }

        public UnitOfWork(ISessionFactory sessionFactory, MessagePublisher messagePublisher,
            IAsyncCommandManager commandManager,
            IEnumerable<Type> expectedTypes, ISyncRequest syncRequest, IEnumerable<Type> ignoredTypes = null)
            : this(sessionFactory, messagePublisher, expectedTypes, syncRequest, ignoredTypes)
        {
            // May be null; then only Commit works and CommitAsync throws.
            _commandManager = commandManager;
        }

        /// <summary>
        /// Raised inside the transaction after tracking collections are written but before the
        /// flush, so handlers can still change session entities that will be committed.
        /// </summary>
        public event EventHandler<EventArgs> BeforeCommit;

        public Repository<T> CreateRepository<T>() where T : class
        {
            return new Repository<T>(_session);
        }

        /// <summary>
        /// Only collections made here are registered, so only their added and removed items are
        /// persisted by InternalCommit.
        /// </summary>
        public TrackingCollection<T> CreateTrackingList<T>(IEnumerable<T> initialEnitities) where T : class
        {
            var trackingCollection = new TrackingCollection<T>(initialEnitities);
            _trackingCollections.Add(trackingCollection);
            return trackingCollection;
        }

        public void Commit()
        {
            if (_asyncCommitSubmitted)
            {
                throw new InvalidOperationException(
                    "You can not call Commit() after you have already called CommitAsync() due to thread safety concerns.");
            }

            InternalCommit();
        }

        /// <summary>
        /// The commit runs whenever the command manager executes the queued command, which is why
        /// objects must not change after this call.
        /// </summary>
        public void CommitAsync()
        {
            if (_commandManager == null)
            {
                throw new InvalidOperationException("CommitAsync requires valid IAsyncCommandManager instance");
            }

            if (_asyncCommitSubmitted)
            {
                throw new InvalidOperationException(
                    "You can only call CommitAsync() once for every unit of work. Do not change objects after CommitAsync() has been called.");
            }

            _asyncCommitSubmitted = true;

            var command = new ActionCommand(InternalCommit);
            _commandManager.QuickEnqueue(command);
        }

        private void RaiseBeforeCommit()
        {
            if (BeforeCommit != null)
            {
                BeforeCommit(this, EventArgs.Empty);
            }
        }

        private void InternalCommit()
        {
            try
            {
                using (ITransaction transaction = _session.BeginTransaction())
                {
                    var repository = CreateRepository<object>();

                    // Within each collection removals are issued before additions, and tracking is
                    // reset right after its items are handed to the repository, before the flush.
                    foreach (ITrackingCollection trackingCollection in _trackingCollections)
                    {
                        repository.Delete(trackingCollection.RemovedItems);
                        repository.SaveOrUpdate(trackingCollection.AddedItems);

                        trackingCollection.ResetTracking();
                    }

                    RaiseBeforeCommit();

                    _session.Flush();
                    transaction.Commit();

                    // Events are published only after the transaction commits, so listeners never
                    // hear of changes that were rolled back; a sync is requested afterwards.
                    PublishDirtyList();

                    _syncRequest.RequestSync();
                }
            }
            catch (SqlCeException sqlCeException)
            {
                // NativeError 25026 indicates referential integrity (unable to find linked record)
                if (sqlCeException.NativeError == 25026)
                {
                    logger.Warn("Unable to insert or update items, at least one referenced record no longer exists - retry while ignoring missing items.", sqlCeException);

                    RecoverFromStaleState();
                }
                else
                {
                    // Other SQL CE errors, and any exception type not caught here, propagate to
                    // the caller.
                    throw;
                }
            }
            catch (ObjectNotFoundException exception)
            {
                logger.Warn("Unable to update or delete many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", exception);

                RecoverFromStaleState();
            }
            catch (StaleStateException exception)
            {
                logger.Warn("Unable to update or delete items as at least one record was deleted. Retry while ignoring missing items.", exception);

                RecoverFromStaleState();
            }
        }

        private void RecoverFromStaleState()
        {
            // The loop body is empty: recovery always runs at least once and repeats while a pass
            // reports that it should retry.
            for (var retry = true; retry; retry = InternalRecoverFromStaleState())
            {
            }
        }

        /// <summary>
        /// Replays recorded changes in a new session, keeping only changes whose target rows still
        /// exist, and returns true when a failed pass left entries worth trying again.
        /// </summary>
        private bool InternalRecoverFromStaleState()
        {
            var retry = false;

            // Snapshots are taken because the shared lists are cleared and rebuilt below.
            var cacheDirtyList = _dirtyEntities.ToList();
            var cachePreFlushList = _preFlushEntities.ToList();

            _dirtyEntities.Clear();
            _preFlushEntities.Clear();

            // Add any updates from PreFlush notification
            var preFlushList =
                cachePreFlushList.Where(x => !cacheDirtyList.Select(y => y.Entity).Contains(x))
                    .ToList();

            foreach (var entity in preFlushList)
            {
                var entityType = entity.GetType();
                var clasMetadata = _sessionFactory.GetClassMetadata(entityType);
                if (clasMetadata != null)
                {
                    var id = clasMetadata.GetIdentifier(entity);

                    cacheDirtyList.Add(new DirtyObject(DirtyType.Update, entity, id));
                }
            }

            // Updates of types without metadata are not replayed in this pass; they are only put
            // back into the dirty list when another retry follows.
            var miscUpdates = new List<DirtyObject>();

            // Tracks the entry being flushed so a catch block can drop exactly the one that
            // failed.
            DirtyObject currentDirtyObject = null;

            try
            {
                using (var session = _sessionFactory.OpenSession())
                {
                    // Prevents the lookups below from triggering flushes; flushes are done
                    // explicitly per entry so a failure can be tied to one entry.
                    session.FlushMode = FlushMode.Never;

                    using (var transaction = session.BeginTransaction())
                    {
                        // Additions are kept unchecked and placed first, so the dirty list is
                        // ordered as additions, surviving updates, then surviving removals.
                        _dirtyEntities.AddRange(cacheDirtyList.Where(x => x.DirtyType == DirtyType.Add));

                        // fetch current entities and exclude any ghosted additions from update list
                        foreach (var updateDirtyObject in cacheDirtyList.Where(x => x.DirtyType == DirtyType.Update))
                        {
                            Type entityType = updateDirtyObject.Entity.GetType();
                            var clasMetadata = _sessionFactory.GetClassMetadata(entityType);
                            if (clasMetadata != null)
                            {
                                // An update is kept only if its row can still be loaded by id.
                                var entityInSession = session.Get(clasMetadata.EntityName, updateDirtyObject.Id);
                                if (entityInSession != null)
                                {
                                    _dirtyEntities.Add(updateDirtyObject);
                                }
                            }
                            else
                            {
                                miscUpdates.Add(updateDirtyObject);
                            }
                        }

                        // fetch current entities and exclude any ghosted removals from remove list
                        foreach (var removeDirtyObject in cacheDirtyList.Where(x => x.DirtyType == DirtyType.Remove))
                        {
                            Type entityType = removeDirtyObject.Entity.GetType();
                            var clasMetadata = _sessionFactory.GetClassMetadata(entityType);
                            // A removal whose type has no metadata cannot be looked up, so it is
                            // skipped.
                            var entityInSession = clasMetadata != null ? session.Get(clasMetadata.EntityName, removeDirtyObject.Id) : null;
                            if (entityInSession != null)
                            {
                                _dirtyEntities.Add(removeDirtyObject);
                            }
                        }

                        foreach (var dirtyObject in _dirtyEntities)
                        {
                            currentDirtyObject = dirtyObject;

                            if (dirtyObject.DirtyType == DirtyType.Add)
                            {
                                // Inserts the entity with its existing identifier; an existing row
                                // with that identifier raises an exception instead of being
                                // overwritten.
                                session.Replicate(dirtyObject.Entity, ReplicationMode.Exception);
                            }

                            if (dirtyObject.DirtyType == DirtyType.Update)
                            {
                                Type entityType = dirtyObject.Entity.GetType();
                                var clasMetadata = _sessionFactory.GetClassMetadata(entityType);
                                if (clasMetadata != null)
                                {
                                    // Merge copies the detached entity's state onto the instance
                                    // loaded in this session.
                                    session.Merge(dirtyObject.Entity);
                                }
                            }
                            else if (dirtyObject.DirtyType == DirtyType.Remove)
                            {
                                session.Delete(dirtyObject.Entity);
                            }

                            // For example, with [Add A, Update B, Remove C], a stale-state failure
                            // on B's flush drops B and retries with [A, C] plus any deferred
                            // updates.
                            session.Flush();
                        }

                        transaction.Commit();

                        PublishDirtyList();

                        _syncRequest.RequestSync();
                    }
                }
            }
            catch (SqlCeException sqlCeException)
            {
                // NativeError 25026 indicates referential integrity (unable to find linked record)
                if (sqlCeException.NativeError == 25026)
                {
                    logger.Error("Unable to insert or update items, at least one referenced record no longer exists. Retry while ignoring missing items.", sqlCeException);

                    // If dropping the failed entry empties the list, retry stays false and
                    // recovery ends without publishing anything.
                    _dirtyEntities.Remove(currentDirtyObject);
                    if (_dirtyEntities.Count > 0)
                    {
                        _dirtyEntities.AddRange(miscUpdates);

                        retry = true;
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (ObjectNotFoundException exception)
            {
                logger.Warn("Unable to update or delete many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", exception);

                _dirtyEntities.Remove(currentDirtyObject);
                if (_dirtyEntities.Count > 0)
                {
                    _dirtyEntities.AddRange(miscUpdates);

                    retry = true;
                }
            }
            catch (StaleStateException exception)
            {
                logger.Warn("Unable to update or delete items as at least one record was deleted. Retry while ignoring missing items.", exception);

                _dirtyEntities.Remove(currentDirtyObject);
                if (_dirtyEntities.Count > 0)
                {
                    _dirtyEntities.AddRange(miscUpdates);

                    retry = true;
                }
            }

            return retry;
        }

        /// <summary>
        /// Empty id lists produce no event.
        /// </summary>
        private void TriggerEntityUpdateEvent(Type expectedType, DirtyType changeType, List<Guid> changedItemIds)
        {
            if (changedItemIds.Count > 0)
            {
                var entityUpdatedEvent = new EntityUpdateEvent(changeType, changedItemIds);

                _messagePublisher.Publish(expectedType, entityUpdatedEvent);
            }
        }

        /// <summary>
        /// Groups consecutive dirty entries that share an expected type and change kind into one
        /// event; the expected type is the first listed type the entity is an instance of. For
        /// example, [Add g1, Add g2, Update g3, Add g4] of one type yields three events: Add {g1,
        /// g2}, Update {g3}, Add {g4}.
        /// </summary>
        private void PublishDirtyList()
        {
            Type currentExpectedType = null;
            DirtyType? currentDirtyType = null;
            var currentIds = new List<Guid>();

            foreach (var dirtyEntity in _dirtyEntities)
            {
                var expectedType = _expectedTypes.Where(x => x.IsInstanceOfType(dirtyEntity.Entity)).FirstOrDefault();
                if (expectedType == null)
                {
                    var ignoredType =  _ignoredTypes.Where(x => x.IsInstanceOfType(dirtyEntity.Entity)).FirstOrDefault();
                    if (ignoredType == null)
                    {
                        throw new InvalidOperationException("Dirty entity of unexpected type: " + dirtyEntity.Entity.GetType());
                    }
                    // Ignored types are skipped without ending the current group.
                    continue;
                }

                bool expectedTypeChanged = currentExpectedType != expectedType;
                bool dirtyTypeChanged = !currentDirtyType.HasValue || currentDirtyType.Value != dirtyEntity.DirtyType;

                if (expectedTypeChanged || dirtyTypeChanged)
                {
                    if (currentExpectedType != null && currentDirtyType.HasValue)
                    {
                        TriggerEntityUpdateEvent(currentExpectedType, currentDirtyType.Value, currentIds);
                    }

                    currentIds = new List<Guid>();
                    currentExpectedType = expectedType;
                    currentDirtyType = dirtyEntity.DirtyType;
                }

                // Ids must be Guids; the unboxing cast throws for any other id type.
                currentIds.Add((Guid)dirtyEntity.Id);
            }

            // Flushes the last open group, which the loop never reaches.
            if (currentExpectedType != null && currentDirtyType.HasValue)
            {
                TriggerEntityUpdateEvent(currentExpectedType, currentDirtyType.Value, currentIds);
            }

            // Both shared lists are cleared so the next commit or recovery pass starts empty.
            _dirtyEntities.Clear();
            _preFlushEntities.Clear();
        }

        public void Dispose()
        {
            // Closes the session shared by every repository created from this unit of work.
            _session.Close();
        }
    }
}
