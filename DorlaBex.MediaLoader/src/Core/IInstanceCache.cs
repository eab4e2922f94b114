/*
 * Cache of class instances keyed by Guid: lookup by one key, several keys or all, eviction by
 * instance or by key, and bulk caching of new data. Changed reports set changes, and Search runs a
 * caller-supplied function over a Guid-to-instance dictionary.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using DorlaBex.MediaLoader.Contracts;

    #endregion

    internal interface IInstanceCache<T> where T : class
    {
        #region Events

        event EventHandler<SetChangedEventArgs<T>> Changed;

        #endregion

        #region Public Properties

        int Count { get; }

        #endregion

        #region Public Methods and Operators

        T Retrieve(Guid key);

        IEnumerable<T> Retrieve(IEnumerable<Guid> keys);

        IEnumerable<T> RetrieveAll();

        IEnumerable<T> Evict(IEnumerable<T> instancesToRemove);

        IEnumerable<Guid> Evict(IEnumerable<Guid> keys);

        IEnumerable<T> Cache(IEnumerable<T> latestData);

        IEnumerable<T> Search(Func<Dictionary<Guid, T>, IEnumerable<T>> searchFunc);

        #endregion
    }
}
