/*
 * Read-only view of one media item's state at a station: play count, last play date, weight
 * balance and station reference. Outside the constructors, only code writing the private fields
 * can change them, and PlayCount and WeightBalance start at zero. Equality and hashing use the
 * media item's ID, falling back to reference identity while that ID is Guid.Empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MediaLoader.Model
{
    public class MediaItemStationState
    {
        private MediaItem _mediaItem;
        private long _playCount;
        private DateTime _datePlayed;
        private double _weightBalance;
        private long _stationReferenceId;

        public MediaItemStationState()
        {
        }

        public MediaItemStationState(long stationReferenceId, MediaItem mediaItem) : this()
        {
            _stationReferenceId = stationReferenceId;
            _mediaItem = mediaItem;
            // DatePlayed starts at the creation time in UTC, not at an actual play.
            _datePlayed = DateTime.UtcNow;
        }

        /// <summary>
        /// Two states are equal when they share a non-empty MediaItemId, and a state whose item ID
        /// is Guid.Empty equals only itself. The station reference is not compared, so states for
        /// the same item at different stations count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            if (object.ReferenceEquals(this, obj))
            {
                isEqual = true;
            }
            else if (obj == null)
            {
                isEqual = false;
            }
            else if (this.MediaItem.MediaItemId == Guid.Empty)
            {
                isEqual = false;
            }
            else
            {
                MediaItemStationState compareItem = obj as MediaItemStationState;
                if (compareItem != null)
                {
                    if (this.MediaItem.MediaItemId == compareItem.MediaItem.MediaItemId)
                    {
                        isEqual = true;
                    }
                }
            }
            return isEqual;
        }

        /// <summary>
        /// Mirrors Equals: equal states return the item ID's hash, and with an empty ID the
        /// identity hash matches the reference-only equality.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.MediaItem.MediaItemId != Guid.Empty)
            {
                return this.MediaItem.MediaItemId.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

        #region Properties

        public virtual MediaItem MediaItem
        {
            get { return _mediaItem; }
        }

        public virtual long PlayCount
        {
            get { return _playCount; }
        }

        public virtual DateTime DatePlayed
        {
            get { return _datePlayed; }
        }

        public virtual double WeightBalance
        {
            get { return _weightBalance; }
        }

        public virtual long StationReferenceId
        {
            get { return _stationReferenceId; }
        }

        #endregion
    }
}
