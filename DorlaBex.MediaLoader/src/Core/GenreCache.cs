/*
 * Caches genres keyed by GenreId. The base cache gets a key reader and a refresh function that
 * updates an existing cached instance in place from a newer one.
 */
using System;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.InstanceCaches;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class GenreCache : InstanceCacheBase<IGenreReadOnly>
    {
        public GenreCache() : base(ReadPrimaryKey, RefreshFromInstance)
        {
            
        }

        private static Guid ReadPrimaryKey(IGenreReadOnly item)
        {
            return item.GenreId;
        }

        private static void RefreshFromInstance(IGenreReadOnly existingInstance, IGenreReadOnly sourceInstance)
        {
            (existingInstance as GenreReadOnly).RefreshFromInstance(sourceInstance);
        }
    }
}
