/*
 * Caches read-only tasks keyed by their TaskId, so a task that arrives again refreshes the already
 * cached object in place instead of replacing it.
 */
using System;

using DorlaBex.MediaLoader.Contracts;

using ModelTaskReadOnly = MediaLoader.Model.TaskReadOnly;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class TaskCache : InstanceCacheBase<ITaskReadOnly>
    {
        public TaskCache()
            : base(ReadPrimaryKey, RefreshFromInstance)
        { }

        private static Guid ReadPrimaryKey(ITaskReadOnly item)
        {
            return item.TaskId;
        }

        /// <summary>
        /// Requires the cached instance to be the model's TaskReadOnly type, which the as-cast
        /// relies on.
        /// </summary>
        private static void RefreshFromInstance(ITaskReadOnly existingInstance, ITaskReadOnly sourceInstance)
        {
            (existingInstance as ModelTaskReadOnly).RefreshFromInstance(sourceInstance);
        }
    }
}
