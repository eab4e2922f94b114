/*
 * Caches shared settings keyed by SharedSettingId, handing the base cache a key reader and a
 * refresh step.
 */
using System;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class SharedSettingCache : InstanceCacheBase<SharedSetting>
    {
        public SharedSettingCache() : base(ReadPrimaryKey, RefreshFromInstance) { }

        private static Guid ReadPrimaryKey(SharedSetting item)
        {
            return item.SharedSettingId;
        }

        private static void RefreshFromInstance(SharedSetting existingInstance, SharedSetting sourceInstance)
        {
            // Delegates to the cached setting's own RefreshFromInstance, passing the newer
            // instance as the source.
            existingInstance.RefreshFromInstance(sourceInstance);
        }
    }
}
