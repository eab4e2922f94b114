/*
 * Caches media types keyed by their MediaTypeId, handing the base cache a key reader and a refresh
 * routine.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class MediaTypeCache : InstanceCacheBase<IMediaTypeReadOnly> 
    {
        public MediaTypeCache() : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        private static Guid ReadPrimaryKey(IMediaTypeReadOnly item)
        {
            return item.MediaTypeId;
        }

        /// <summary>
        /// Updates the cached instance in place from the source by calling the concrete model
        /// type's RefreshFromInstance.
        /// </summary>
        private static void RefreshFromInstance(IMediaTypeReadOnly existingInstance, IMediaTypeReadOnly sourceInstance)
        {
            (existingInstance as global::MediaLoader.Model.MediaTypeReadOnly).RefreshFromInstance(sourceInstance);
        }
    }
}
