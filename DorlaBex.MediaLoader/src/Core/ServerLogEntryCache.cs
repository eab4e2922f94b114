/*
 * Caches server log entries through InstanceCacheBase, keyed by ServerLogEntryId. The refresh
 * callback changes nothing on the existing instance; it only compares references and discards the
 * result.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal class ServerLogEntryCache : InstanceCacheBase<IServerLogEntryReadOnly>
    {
        public ServerLogEntryCache() :
            base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        private static Guid ReadPrimaryKey(IServerLogEntryReadOnly item)
        {
            return item.ServerLogEntryId;
        }

        private static void RefreshFromInstance(IServerLogEntryReadOnly existingInstance, IServerLogEntryReadOnly sourceInstance)
        {
            object.ReferenceEquals(existingInstance, sourceInstance);
        }
    }
}
