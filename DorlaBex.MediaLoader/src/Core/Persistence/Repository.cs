/*
 * Thin generic wrapper over an NHibernate session for one entity type. Single-item methods forward
 * to the session. The bulk save, update and delete methods flush after every twentieth item to
 * keep pending work bounded. Only the delete methods flush at the end, so saves and updates past
 * the last multiple of twenty reach the database when the caller flushes or commits, for example
 * through the transaction from BeginTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    internal class Repository<T> where T : class
    {
        /// <summary>
        /// Flush interval for the bulk methods: with 45 items, flushes happen after items 20 and
        /// 40, leaving 5 pending.
        /// </summary>
        private const int BATCH_SIZE = 20;

        private ISession _session;

        private ISession Session
        {
            get { return _session; }
        }

        public Repository(ISession session)
        {
            // ErrorGenerator.NullException yields an exception to throw, or null when the session
            // is present.
            var argumentNullException = ErrorGenerator.NullException(session, "session");

            if (argumentNullException != null)
            {
                throw argumentNullException;
            }

            _session = session;
        }

        public void SaveOrUpdate(T item)
        {
            Session.SaveOrUpdate(item);
        }

        public void SaveOrUpdateAsType(T item)
        {
            // Passes the full name of T as the entity name, so the item is persisted under the
            // mapping registered for T rather than one chosen from its runtime type.
            Session.SaveOrUpdate(typeof(T).FullName, item);
        }

        public void SaveOrUpdate(IEnumerable<T> items)
        {
            int count = 0;

            foreach (var item in items)
            {
                Session.SaveOrUpdate(item);

                count++;
                if (count % BATCH_SIZE == 0)
                    Session.Flush();
            }
        }

        public void Save(IEnumerable<T> items)
        {
            int count = 0;

            foreach (var item in items)
            {
                Session.Save(item);

                count++;
                if (count % BATCH_SIZE == 0)
                    Session.Flush();
            }
        }

        public void Update(T item)
        {
            Session.Update(item);
        }

        public void Update(IEnumerable<T> items)
        {
            int count = 0;

            foreach (var item in items)
            {
                Session.Update(item);

                count++;
                if (count % BATCH_SIZE == 0)
                    Session.Flush();
            }
        }

        public void Delete(T t)
        {
            Session.Delete(t);
            Session.Flush();
        }

        public void Delete(IEnumerable<T> items)
        {
            int count = 0;

            foreach (var item in items)
            {
                Session.Delete(item);

                count++;
                if (count % BATCH_SIZE == 0)
                    Session.Flush();
            }

            // Pushes the deletes left after the last batch of twenty; an empty sequence skips the
            // flush.
            if (count > 0)
                Session.Flush();
        }

        public T Read(Guid id)
        {
            var item = Session.Get<T>(id);

            return item;
        }

        public IQueryable<T> Query()
        {
            var criteria = Session.CreateCriteria<T>();
            // Loads every row into a list first, so LINQ operators applied to the returned query
            // run in memory rather than as SQL.
            return criteria.List<T>().AsQueryable();
        }

        public IQueryOver<T, T> QueryOver()
        {
            return Session.QueryOver<T>();
        }

        /// <summary>
        /// Reads one key at a time through Read; a key with no row adds a null entry, so the result
        /// stays aligned with the keys.
        /// </summary>
        public IEnumerable<T> Retrieve(IEnumerable<Guid> keys)
        {
            IList<T> result = new List<T>();

            foreach (var key in keys)
            {
                result.Add(Read(key));
            }

            return result;
        }

        public void ReAttach(T item)
        {
            // LockMode.None reassociates a detached item with the session without a version check
            // or a database lock.
            Session.Lock(item, LockMode.None);         
        }

        public void ReAttach(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Session.Lock(item,LockMode.None);
            }
        }

        public IEnumerable<T> RetrieveAll()
        {
            return Session.CreateCriteria<T>().List<T>();
        }

        public ITransaction BeginTransaction()
        {
            return Session.BeginTransaction();
        }
    }
}
