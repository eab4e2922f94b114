using System.Collections.Generic;
using System.Linq;
using NHibernate;
using System.Data.SqlServerCe;
using System.Reflection;
using log4net;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Encapsulate the stateless repository operation while resulting results/exceptions from the database while
    /// potentially recovering the operation.
    /// </summary>
    /// <remark>
    /// This class is intended to handle the other cases of stale state exceptions such as referenced items
    /// are no longer existent as well as many-to-many relationship appears to be no longer existend.
    /// </remark>
    internal class StatelessRepositoryWithRecovery<T> where T : class
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ISessionFactory _sessionFactory;

        public StatelessRepositoryWithRecovery(ISessionFactory sessionFactory)
        {
            _sessionFactory = sessionFactory;
        }


        /// <summary>
        /// Insert item filtering by prepopulating references to first level items.
        /// </summary>
        /// <param name="items"></param>
        public void InsertWithRecovery(IEnumerable<T> items)
        {
            // Materialised once so the batch attempt and the one-by-one retry see the same items
            // and the retry list can be trimmed.
            var itemsToInsert = items.ToList();

            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    var scopedRepository = new StatelessRepository<T>(session);
                    scopedRepository.Insert(itemsToInsert);
                }
            }
            catch (SqlCeException ex)
            {
                // Only this native error is treated as a missing referenced row; every other SQL
                // CE error is rethrown unchanged.
                if (ex.NativeError == 25026)
                {
                    // An item being referenced has since been deleted. Retry but ignore missing items.
                    // This should be very harmless in that it will just remove many to many relationships
                    //  since the insert at best will only have the Id and we're only attempting to filter based on all the
                    //  possible mapping properties, i.e. in components and references.  We will still insert the item; 
                    logger.Error("Unable to insert items, at least one referenced record no longer exists. Retry while ignoring missing items.", ex);
                    // The first batch used its own session, so retrying from scratch in a new
                    // session does not double-insert anything written before the failure.
                    CheckAndInsert(itemsToInsert);
                }
                else
                {
                    throw;
                }
            }
            catch (ObjectNotFoundException ex)
            {
                // When many-to-many is no longer valid due to a cascaded delete by one of the other references
                logger.Warn("Unable to insert many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", ex);
                // No rethrow path here: after this handler the call returns normally even if items
                // were dropped.
                CheckAndInsert(itemsToInsert);
            }
        }

        public void UpdateWithRecovery(IEnumerable<T> items)
        {
            var itemsToUpdate = items.ToList();
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    var scopedRepository = new StatelessRepository<T>(session);
                    scopedRepository.Update(itemsToUpdate);
                }
            }
            catch (StaleStateException ex)
            {
                // Unable to update because a referenced item no longer exists. Retry while ignoring all deleted items.
                logger.Warn("Unable to update items as at least one record was deleted. Retry while ignoring missing items.", ex);
                // Retry writes item by item in one transaction and drops the failing item each
                // time, so n missing rows cost up to n+1 attempts.
                CheckAndUpdate(itemsToUpdate);
            }
            catch (SqlCeException ex)
            {
                if (ex.NativeError == 25026)
                {
                    // An item being referenced has since been deleted. Retry but ignore missing items.
                    // This should be very harmless in that it will just remove many to many relationships
                    //  since the insert at best will only have the Id and we're only attempting to filter based on all the
                    //  possible mapping properties, i.e. in components and references.  We will still insert the item; 
                    logger.Error("Unable to update items, at least one referenced record no longer exists. Retry while ignoring missing items.", ex);
                    CheckAndUpdate(itemsToUpdate);
                }
                else
                {
                    throw;
                }
            }
            catch (ObjectNotFoundException ex)
            {
                // When many-to-many is no longer valid due to a cascaded delete by one of the other references
                logger.Warn("Unable to update many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", ex);
                CheckAndUpdate(itemsToUpdate);
            }
        }

        public void DeleteWithRecovery(IEnumerable<T> items)
        {
            var itemsToDelete = items.ToList();
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    var scopedRepository = new StatelessRepository<T>(session);
                    // Only stale state is recovered for deletes; any other exception escapes to
                    // the caller.
                    scopedRepository.Delete(itemsToDelete);
                }
            }
            catch (StaleStateException ex)
            {
                // Unable to update because a referenced item no longer exists. Retry while ignoring all deleted items.
                logger.Warn("Unable to delete items as at least one record was already deleted. Retry while ignoring missing items.", ex);
                CheckAndDelete(itemsToDelete);
            }
        }

        /// <summary>
        /// Check all inserts for a submitted collection by attempting inserting to the persistent
        /// store one a time.  If an exception occures that a reference to any prepopulated reference
        /// is not existent then drop the item from the collection and have the calling code resubmit the collection
        /// filtering/chedking the reference collection to join mapping to.
        /// </summary>
        /// <param name="itemsToInsert"></param>
        public void CheckAndInsert(List<T> itemsToInsert)
        {
            // Holds the last item handed to the session, which is the one that failed when an
            // exception stops the loop.
            T itemProcessed = default(T);
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // Check individually each one of our items for the non-existence 
                        foreach (var dataObj in itemsToInsert)
                        {
                            // Keep track in case we need to call this function again.
                            itemProcessed = dataObj;
                            session.Insert(itemProcessed);
                        }

                        // One transaction for the whole list: a failure rolls back everything
                        // written so far, so the recursive call reinserts the remaining items from
                        // the start.
                        transaction.Commit();
                    }
                }
            }
            catch (SqlCeException ex)
            {
                if (ex.NativeError == 25026)
                {
                    // An item being referenced has since been deleted. Retry but ignore missing items.
                    // This should be very harmless in that it will just remove many to many relationships
                    //  since the insert at best will only have the Id and we're only attempting to filter based on all the
                    //  possible mapping properties, i.e. in components and references.  We will still insert the item; 
                    logger.Error("Unable to insert items, at least one referenced record no longer exists. Retry while ignoring missing items.", ex);
                    // Remove our culprit and recheck/insert what is left;  doing a recursive call here.
                    itemsToInsert.Remove(itemProcessed);
                    // Each recursion removes one item, so the depth is bounded by the list size;
                    // an empty list simply commits nothing and returns.
                    CheckAndInsert(itemsToInsert);
                }
                else
                {
                    throw;
                }
            }
            catch (ObjectNotFoundException ex)
            {
                // When many-to-many is no longer valid due to a cascaded delete by one of the other references
                logger.Warn("Unable to insert many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", ex);
                // Remove our culprit and recheck/insert what is left;  doing a recursive call here.
                itemsToInsert.Remove(itemProcessed);
                // If the exception comes before any item is recorded, itemProcessed is null,
                // Remove finds nothing and the same list is retried unchanged.
                CheckAndInsert(itemsToInsert);
                
            }
        }

        /// <summary>
        /// Check all updates for a submitted collection by attempting updating to the persistent
        /// store one a time.  If an exception occures trying to update an item no longer existent then drop the item
        /// from the collection and have the calling code resubmit the collection filtering/chedking state of all those
        /// to update.
        /// </summary>
        /// <param name="itemsToUpdate"></param>
        public void CheckAndUpdate(List<T> itemsToUpdate)
        {
            // Same tracking as in CheckAndInsert: the last item passed to Update is the one blamed
            // and removed.
            T itemProcessed = default(T);
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // Check individually each one of our updated items for items that might have deleted
                        //  out from underneath us while we are attempting to aupdate state.
                        //  We have no way of knowing from the library API what has deletes and what hasn't.
                        foreach (var dataObj in itemsToUpdate)
                        {
                            // Keep track of our last tested item in case we need to call this function again.
                            itemProcessed = dataObj;
                            session.Update(itemProcessed);
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (StaleStateException ex)
            {
                // A missing item has been detected. Retry while ignoring missing item. 
                //  A missing item is normal behaviour on a delete. However since the session being used is a
                //  stateless one, it doesn't know that a delete has been issued by another part
                //  of the application, but out of this module, and stale states couldn't be tested.
                logger.Warn("Unable to update items as at least one record was deleted. Retry while ignoring missing items.", ex);
                // Remove our culprit and recheck/update what is left;  doing a recursive call here.
                itemsToUpdate.Remove(itemProcessed);
                // The argument list is modified in place, so after return the caller's list holds
                // only the items that were written.
                CheckAndUpdate(itemsToUpdate);
            }
            catch (SqlCeException ex)
            {
                if (ex.NativeError == 25026)
                {
                    // An item being referenced has since been deleted. Retry but ignore missing items.
                    // This should be very harmless in that it will just remove many to many relationships
                    //  since the insert at best will only have the Id and we're only attempting to filter based on all the
                    //  possible mapping properties, i.e. in components and references.  We will still try to update the item; 
                    logger.Error("Unable to update items, at least one referenced record no longer exists. Retry while ignoring missing items.", ex);
                    // Remove our culprit and recheck/update what is left;  doing a recursive call here.
                    itemsToUpdate.Remove(itemProcessed);
                    CheckAndUpdate(itemsToUpdate);
                }
                else
                {
                    throw;
                }
            }
            catch (ObjectNotFoundException ex)
            {
                // When many-to-many is no longer valid due to a cascaded delete by one of the other references
                logger.Warn("Unable to update many-to-many relationship as at least one record was deleted. Retry while ignoring skipping many-to-many parent object.", ex);
                // Remove our culprit and recheck/update what is left;  doing a recursive call here.
                itemsToUpdate.Remove(itemProcessed);
                CheckAndUpdate(itemsToUpdate);
                
            }
        }

        /// <summary>
        /// Check all deleted items for existence/staleness in the case another delete
        /// was issued while waiting.
        /// </summary>
        /// <param name="itemsToDelete"></param>
        public void CheckAndDelete(List<T> itemsToDelete)
        {
            T itemProcessed = default(T);
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // Check individually each one of our updated items for the non-existence 
                        foreach (var dataObj in itemsToDelete)
                        {
                            // Keep track in case we need to call this function again.
                            itemProcessed = dataObj;
                            session.Delete(itemProcessed);
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (StaleStateException ex)
            {
                // Unable to update because a referenced item no longer exists. Retry while ignoring missing item.
                logger.Warn("Unable to delete items as at least one record was already deleted. Retry while ignoring missing items.", ex);
                // Remove our culprit and recheck/update what is left;  doing a recursive call here.
                itemsToDelete.Remove(itemProcessed);
                // Dropping an item already deleted leaves the end state intended by the caller, so
                // this retry loses nothing.
                CheckAndDelete(itemsToDelete);
            }
        }

    }
}
