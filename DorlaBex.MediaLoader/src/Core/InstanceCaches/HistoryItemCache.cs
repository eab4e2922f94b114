namespace DorlaBex.MediaLoader.Core.InstanceCaches
{
    #region Using Directives

    using System;

    using DorlaBex.MediaLoader.Contracts;

    #endregion

    /// <summary>
    /// Cache of play history entries keyed by HistoryItemId.
    /// </summary>
    internal sealed class HistoryItemCache : InstanceCacheBase<IHistoryItemImmutable>
    {
        #region Constructors and Destructors

        public HistoryItemCache() : base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        #endregion

        #region Methods

        private static Guid ReadPrimaryKey(IHistoryItemImmutable item)
        {
            return item.HistoryItemId;
        }

        /// <summary>
        /// Refresh is a no-op: the ReferenceEquals result is discarded, so a cached entry keeps its
        /// original values even if newer data arrives.
        /// </summary>
        private static void RefreshFromInstance(IHistoryItemImmutable existingInstance, IHistoryItemImmutable sourceInstance)
        {
            // Not implemented, because this code path should never be exercised.
            // History Items never change once their duration has been determined
            Object.ReferenceEquals(existingInstance, sourceInstance);
        }

        #endregion
    }
}
