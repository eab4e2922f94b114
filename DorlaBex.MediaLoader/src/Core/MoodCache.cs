/*
 * Specialises the instance cache for moods, keying each entry by MoodId and refreshing a cached
 * mood in place from a newer instance through MoodReadOnly.RefreshFromInstance.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using NHibernate.Linq;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class MoodCache : InstanceCacheBase<IMoodReadOnly>
    {
        public MoodCache()
            : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        static Guid ReadPrimaryKey(IMoodReadOnly item)
        {
            return item.MoodId;
        }

        static void RefreshFromInstance(IMoodReadOnly existingInstance, IMoodReadOnly sourceInstance)
        {
            (existingInstance as MoodReadOnly).RefreshFromInstance(sourceInstance);
        }
    }
}
