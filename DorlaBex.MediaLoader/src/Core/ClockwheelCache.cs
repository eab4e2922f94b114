using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Caches read-only playblocks keyed by ClockwheelId, refreshing an existing entry instead of
    /// replacing it.
    /// </summary>
    internal sealed class ClockwheelCache : InstanceCacheBase<IClockwheelReadOnly>
    {
        public ClockwheelCache()
            : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        /// <summary>
        /// Returns the PK of a clockwheelreadonly instance, a Guid.
        /// </summary>
        static Guid ReadPrimaryKey(IClockwheelReadOnly item)
        {
            return item.ClockwheelId;
        }

        /// <summary>
        /// Refreshes the IClockwheelReadOnly that already exists in the cache with the data of the source IClockwheelReadOnly.
        /// </summary>
        static void RefreshFromInstance(IClockwheelReadOnly existingInstance, IClockwheelReadOnly sourceInstance)
        {
            // Only ClockwheelReadOnly instances are expected in the cache; any other
            // implementation makes cw null and throws here.
            var cw = existingInstance as ClockwheelReadOnly;
            cw.RefreshFromInstance(sourceInstance);
        }
    }
}
