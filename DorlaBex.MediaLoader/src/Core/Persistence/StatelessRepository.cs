using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Lightweight repository based on query-only <see cref="IStatelessSession"/>. Used for searching for large sets of data.
    /// </summary>
    /// <typeparam name="T">Type of object manipulated by this repository.</typeparam>
    internal class StatelessRepository<T> where T : class
    {
        /// <summary>
        /// The associated <see cref="IStatelessSession"/>.
        /// </summary>
        protected IStatelessSession _statelessSession;

        /// <summary>
        /// Override the StatelessSesssion 
        /// </summary>
        protected virtual IStatelessSession StatelessSession
        {
            get { return _statelessSession; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="statelessSession"><see cref="IStatelessSession"/> to use for this repository instance.</param>
        public StatelessRepository(IStatelessSession statelessSession)
        {
            // Fails fast on a null session; every method below relies on it.
            ArgumentNullException ex = ErrorGenerator.NullException(statelessSession, "statelessSession");
            if (ex != null)
            {
                throw ex;
            }
            _statelessSession = statelessSession;
        }

        /// <summary>
        /// Update an existing entity only if it already exists in Db.
        /// </summary>
        /// <param name="item"></param>
        public void Update(T item)
        {
            // Each call runs in its own transaction, so a failure rolls back only that call.
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                StatelessSession.Update(item);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Update an existing entity only if it already exists in DB.
        /// </summary>
        /// <param name="items"></param>
        public void Update(IEnumerable<T> items)
        {
            // All items share one transaction; one failed update commits none of them.
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                foreach (T item in items)
                {
                    StatelessSession.Update(item);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Insert an non-existant entity only
        /// </summary>
        /// <param name="item"></param>
        public void Insert(T item)
        {
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                StatelessSession.Insert(item);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Insert a non-existant entity only.
        /// </summary>
        public void Insert(IEnumerable<T> items)
        {
            // A stateless session writes each insert at once with no cascades, so child rows must
            // be inserted separately.
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                foreach (T item in items)
                {
                    StatelessSession.Insert(item);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Delete an entity from the repository. The entity must already exist in the DB.
        /// </summary>
        /// <param name="t"></param>
        public void Delete(T t)
        {
            // Deletes without cascading to children, since stateless sessions do not cascade.
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                StatelessSession.Delete(t);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Deletes collection of entities from the repository. The entities must already exist in the DB.
        /// </summary>
        /// <param name="items"></param>
        public void Delete(IEnumerable<T> items)
        {
            using (ITransaction transaction = StatelessSession.BeginTransaction())
            {
                foreach (T item in items)
                {
                    StatelessSession.Delete(item);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// IQuerable interface for the collection type <see cref="T"/>.
        /// </summary>
        public IQueryable<T> Query()
        {
            // The whole table is loaded into memory first; later LINQ filters run in memory, not
            // in SQL.
            var criteria = StatelessSession.CreateCriteria<T>();
            return criteria.List<T>().AsQueryable();
        }

        /// <summary>
        /// Queries the repository using primary keys.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        public IEnumerable<T> Retrieve(IEnumerable<System.Guid> keys)
        {
            // Matches on the mapped "id" property; an empty key list produces an empty IN clause.
            var criteria = StatelessSession.CreateCriteria<T>().Add(Restrictions.In("id", keys.ToList()));

            return criteria.List().Cast<T>();
        }

        /// <summary>
        /// Used to load all of the entities required for a synchronization operation
        /// </summary>
        /// <returns></returns>
        public IEnumerable<T> RetrieveAll()
        {
            var criteria = StatelessSession.CreateCriteria<T>();
            
            return criteria.List<T>();
        }
    }
}
