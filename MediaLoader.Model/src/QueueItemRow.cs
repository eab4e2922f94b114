/*
 * A queue entry that adds a station reference to the ordered-item row built by OrderedItemRowBase.
 * Every constructor without a station reference argument sets it to 1, including the one that
 * copies an IOrderedMediaItem. The property has no setter, so the value is fixed once constructed.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class QueueItemRow : OrderedItemRowBase
    {
        private long _stationReferenceId;

        #region Constructors

        public QueueItemRow() : base()
        {
            this._stationReferenceId = 1;
        }

        public QueueItemRow(Guid mediaItemId, double sortValue) : base(mediaItemId, sortValue)
        {
            this._stationReferenceId = 1;
        }

        public QueueItemRow(Guid mediaItemId, long stationReferenceId, double sortValue) : base(mediaItemId, sortValue)
        {
            this._stationReferenceId = stationReferenceId;
        }

        public QueueItemRow(Guid queueItemId, Guid mediaItemId, long stationReferenceId, Double sortValue) : base(queueItemId, mediaItemId, sortValue)
        {
            this._stationReferenceId = stationReferenceId;
        }

        /// <summary>
        /// The station reference is set to 1 whatever the source item holds.
        /// </summary>
        public QueueItemRow(IOrderedMediaItem sourceItem) : base(sourceItem)
        {
            this._stationReferenceId = 1;
        }

        #endregion

        #region Properties

        public virtual Int64 StationReferenceId
        {
            get { return _stationReferenceId; }
        }
        #endregion
    }
}
