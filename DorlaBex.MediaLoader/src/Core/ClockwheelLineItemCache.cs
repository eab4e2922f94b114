/*
 * Keeps one shared read-only clockwheel line item per Guid id, giving the base cache a key reader
 * and a callback that refreshes an already cached instance from newer data.
 */
namespace DorlaBex.MediaLoader.Core
{
    using System;

    using DorlaBex.MediaLoader.Contracts;

    internal sealed class ClockwheelLineItemCache : InstanceCacheBase<IClockwheelLineItemReadOnly>
    {
        public ClockwheelLineItemCache()
            : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        private static Guid ReadPrimaryKey(IClockwheelLineItemReadOnly item)
        {
            return item.ClockwheelLineItemId;
        }

        /// <summary>
        /// Requires cached instances to be ClockwheelLineItemReadOnly objects, since the refresh is
        /// done on the cached instance itself.
        /// </summary>
        private static void RefreshFromInstance(IClockwheelLineItemReadOnly existingInstance, IClockwheelLineItemReadOnly sourceInstance)
        {
            (existingInstance as ClockwheelLineItemReadOnly).RefreshFromInstance(sourceInstance);
        }
    }
}
