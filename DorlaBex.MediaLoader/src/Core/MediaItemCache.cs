/*
 * Instance cache of read-only media items that hands its base class two callbacks: one reading
 * MediaItemId as the key, and one refreshing an existing item from a source item.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using System;

    using global::MediaLoader.Model;

    using DorlaBex.MediaLoader.Contracts;

    #endregion

    internal sealed class MediaItemCache : InstanceCacheBase<IMediaItemReadOnly>
    {
        #region Constructors and Destructors

        public MediaItemCache() : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        #endregion

        #region Methods

        private static Guid ReadPrimaryKey(IMediaItemReadOnly item)
        {
            return item.MediaItemId;
        }

        /// <summary>
        /// The existing instance must be a MediaItemReadOnly; any other type makes the as-cast
        /// yield null and the call throw NullReferenceException.
        /// </summary>
        private static void RefreshFromInstance(IMediaItemReadOnly existingInstance, IMediaItemReadOnly sourceInstance)
        {
            (existingInstance as MediaItemReadOnly).RefreshFromInstance(sourceInstance);
        }

        #endregion
    }
}
