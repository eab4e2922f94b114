using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Cache that holds instances of an object. It is a weak cache which means it can be populated, but any
    /// element added to it must only be temporarily owned by the cache. Its entire purpose is to unify instances
    /// of the same type for any given set of keys. 
    /// </summary>
    /// <remarks>
    /// Implementers must not add keep any other sets of instances, any collection the instances are in must be
    /// built upon calling Cache or Retrieve methods.
    /// </remarks>
    /// <typeparam name="T"></typeparam>
    internal class InstanceCacheBase<T> : IInstanceCache<T> where T : class
    {
        /// <summary>
        /// Every read and write of this dictionary happens under Monitor on the dictionary itself;
        /// the Changed event is always raised after the lock is released.
        /// </summary>
        private readonly Dictionary<Guid, T> _cache;
        private readonly Func<T, Guid> _readPrimaryKey;
        private readonly Action<T, T> _refreshInstance;

        /// <summary>
        /// Raised when one or more instances have either been added or removed from the cache.
        /// </summary>
        public event EventHandler<SetChangedEventArgs<T>> Changed;

        public int Count
        {
            get 
            {
                try
                {
                    Monitor.Enter(_cache);
                    return _cache.Count;
                }
                finally
                {
                    Monitor.Exit(_cache);
                }
            }
        }

        public InstanceCacheBase(Func<T, Guid> readPrimaryKey, Action<T, T> refreshInstance)
        {
            _cache = new Dictionary<Guid, T>();
            _readPrimaryKey = readPrimaryKey;
            _refreshInstance = refreshInstance;
        }

        /// <summary>
        /// Attempts to retrieve instances for the specified keys
        /// </summary>
        /// <param name="keys">The keys to retreive instances for</param>
        /// <returns>The instances found in the cache from the specified keys</returns>
        public IEnumerable<T> Retrieve(IEnumerable<Guid> keys)
        {
            // This is a lazy iterator, so the lock is taken per key while enumerating, and a key
            // evicted before it is reached is skipped.
            foreach (var primaryKey in keys)
            {
                T item;

                try
                {
                    Monitor.Enter(_cache);
                    var found = _cache.TryGetValue(primaryKey, out item);

                    // Missing keys and keys mapped to null are both skipped, so the result can be
                    // shorter than the key list.
                    if (found == false || item == null)
                    {
                        continue;
                    }
                }
                finally
                {
                    Monitor.Exit(_cache);
                }

                // The yield sits outside the lock so no caller code runs while the cache is
                // locked.
                yield return item;
            }
        }

        /// <summary>
        /// Attempts to retrieve an instance with the specified key
        /// </summary>
        /// <param name="key">The key to retrieve an instance for</param>
        /// <returns>The instance found from the specified key</returns>
        public T Retrieve(Guid key)
        {
            T item;

            try
            {
                Monitor.Enter(_cache);

                if (_cache.TryGetValue(key, out item))
                {
                    return item;
                }
            }
            finally
            {
                Monitor.Exit(_cache);
            }

            // Null is returned when the key is not cached.
            return null;
        }

        /// <summary>
        /// Retrieve a list of instances from a LINQ search querying the whole collection
        /// </summary>
        /// <param name="searchFunc">The search function over the whole collection. Its result is copied into a list
        /// while the cache is locked.</param>
        /// <returns></returns>
        public IEnumerable<T> Search(Func<Dictionary<Guid, T>, IEnumerable<T>> searchFunc)
        {
            IEnumerable<T> result;

            try
            {
                Monitor.Enter(_cache);
                // The result is copied into a list while locked, because a lazy query run after
                // Monitor.Exit would read the dictionary unguarded.
                result = searchFunc(_cache).ToList();
            }
            finally
            {
                Monitor.Exit(_cache);
            }

            return result;
        }

        /// <summary>
        /// Retreives all instances known by the cache
        /// </summary>
        /// <returns>All the instances in the cache</returns>
        public IEnumerable<T> RetrieveAll()
        {
            IEnumerable<T> values;

            try
            {
                Monitor.Enter(_cache);
                // A snapshot is returned so callers can enumerate while other threads change the
                // cache.
                values = _cache.Values.ToList();
            }
            finally
            {
                Monitor.Exit(_cache);
            }

            return values;
        }

        /// <summary>
        /// Remove/Evict one or more instances from the cache. This will raise the Changed event.
        /// </summary>
        /// <param name="instancesToRemove">The instances to remove.</param>
        /// <returns>A collection of the instances that were removed</returns>
        public IEnumerable<T> Evict(IEnumerable<T> instancesToRemove)
        {
            var removedInstances = new List<T>();

            try
            {
                Monitor.Enter(_cache);

                foreach (var item in instancesToRemove)
                {
                    // The key is read from each instance, so an instance whose key is cached under
                    // a different object still evicts that cached entry.
                    var wasRemoved = _cache.Remove(_readPrimaryKey(item));

                    if (wasRemoved == true)
                    {
                        removedInstances.Add(item);
                    }
                }
            }
            finally
            {
                Monitor.Exit(_cache);
            }

            // Changed is raised only when something was actually removed, with exactly the removed
            // instances.
            if (removedInstances.Count > 0)
            {
                RaiseChangedEvent(SetChangedAction.Remove, removedInstances);
            }

            return removedInstances;
        }

        /// <summary>
        /// Remove/Evict the instances with the specified keys. See Evict(IEnumerable&lt;T&gt;)
        /// </summary>
        /// <param name="keys">The keys of the instances to remove</param>
        /// <returns>The keys of the removed instances</returns>
        public IEnumerable<Guid> Evict(IEnumerable<Guid> keys)
        {
            // Only keys that are currently cached give instances, so unknown keys are ignored.
            var instances = Retrieve(keys);
            // Select is lazy, but Evict has already run and returned a list, so only the key
            // projection is deferred.
            var result = Evict(instances).Select(x => _readPrimaryKey(x));

            return result; 
        }

        /// <summary>
        /// Caches one or more entities
        /// </summary>
        /// <param name="latestData">The data to go into the cache</param>
        /// <returns>The entities in the cache. It may or may not be the entities submitted into the cache.</returns>
        public IEnumerable<T> Cache(IEnumerable<T> latestData)
        {
            // An example: with key A already cached and key B new, B is added and reported in
            // Changed, A's cached object is refreshed from the new data, and the result holds the
            // cached A and the new B.
            var added = new List<T>();
            var inCache = new List<T>();

            // Add instances which are not already known by the cache
            foreach (var instance in latestData)
            {
                // Null entries are skipped and do not appear in the result.
                if (instance == null)
                {
                    continue;
                }

                var primaryKey = _readPrimaryKey(instance);

                T cacheInstance;
                bool exists;

                try
                {
                    Monitor.Enter(_cache);
                    exists = _cache.TryGetValue(primaryKey, out cacheInstance);

                    if (!exists)
                    {
                        // The first instance seen for a key becomes the shared instance for that
                        // key.
                        _cache.Add(primaryKey, instance);
                        added.Add(instance);
                    }
                }
                finally
                {
                    Monitor.Exit(_cache);
                }

                // Update instances which are known by the cache.
                if (exists == true && cacheInstance != null)
                {
                    // The refresh runs outside the lock, so another thread can read the cached
                    // instance while it is being updated.
                    _refreshInstance(cacheInstance, instance);
                    inCache.Add(cacheInstance);
                }
                else
                {
                    // A null already cached under this key is left in place, and the caller gets
                    // its own instance back.
                    inCache.Add(instance);
                }
            }

            if (added.Count > 0)
            {
                RaiseChangedEvent(SetChangedAction.Add, added);
            }

            return inCache;
        }

        private void RaiseChangedEvent(SetChangedAction action, IEnumerable<T> changedItems)
        {
            // A local copy of the handler stops an unsubscribe on another thread from making the
            // null check and the call disagree.
            var handler = Changed;
            if (handler != null)
            {
                handler(this, new SetChangedEventArgs<T>(action, changedItems));
            }
        }
    }
}
