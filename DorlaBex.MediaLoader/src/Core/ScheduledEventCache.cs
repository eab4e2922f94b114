/*
 * Instance cache of read-only scheduled events that hands its base class two callbacks: one
 * reading ScheduledEventId as the key, and one refreshing an existing event from a source event.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using System;

    using global::MediaLoader.Model;

    using DorlaBex.MediaLoader.Contracts;

    #endregion

    internal class ScheduledEventCache : InstanceCacheBase<IScheduledEventReadOnly>
    {
        #region Constructors and Destructors

        public ScheduledEventCache() : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        #endregion

        #region Methods

        private static Guid ReadPrimaryKey(IScheduledEventReadOnly item)
        {
            return item.ScheduledEventId;
        }

        /// <summary>
        /// The existing instance must be a ScheduledEventReadOnly; any other type makes the as-cast
        /// yield null and the call throw NullReferenceException.
        /// </summary>
        private static void RefreshFromInstance(IScheduledEventReadOnly existingInstance, IScheduledEventReadOnly sourceInstance)
        {
            (existingInstance as ScheduledEventReadOnly).RefreshFromInstance(sourceInstance);
        }

        #endregion
    }
}
