/*
 * Holds a Task together with an ID, a sort value and a station reference, serialized by data
 * contract. StationReferenceId carries no DataMember attribute, so data-contract serialization
 * leaves it out. Equality and hashing use ScheduledEventTaskId, falling back to reference identity
 * while it is Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class ScheduledEventEditableTask
    {
        private Guid _scheduledEventTaskId;
        private Task _task;
        private double _sortValue;
        private long _stationReferenceId;

        [DataMember]
        public virtual Guid ScheduledEventTaskId
        {
            get { return _scheduledEventTaskId; }
            set
            {
                // Writing the same value again changes nothing, since the field is only assigned
                // when it differs.
                if (_scheduledEventTaskId != value)
                {
                    _scheduledEventTaskId = value;
                }
            }
        }

        [DataMember]
        public virtual Task Task
        {
            get { return _task; }
            set
            {
                if (_task != value)
                {
                    _task = value;
                }
            }
        }

        [DataMember]
        public virtual double SortValue
        {
            get { return _sortValue; }
            set
            {
                if (_sortValue != value)
                {
                    _sortValue = value;
                }
            }
        }

        public virtual long StationReferenceId
        {
            get { return _stationReferenceId; }
            set { _stationReferenceId = value; }
        }

        #region Object Overrides

        /// <summary>
        /// Two rows are equal only when both carry the same non-empty ScheduledEventTaskId; Task,
        /// SortValue and the station reference are not compared. A row with Guid.Empty equals only
        /// itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            ScheduledEventEditableTask newRow = obj as ScheduledEventEditableTask;

            if (newRow == null)
            {
                return false;
            }

            if (this.ScheduledEventTaskId != Guid.Empty && this.ScheduledEventTaskId == newRow.ScheduledEventTaskId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Consistent with Equals: a non-empty ID gives the ID's hash, otherwise the identity hash.
        /// Assigning ScheduledEventTaskId after the row is in a hash set or dictionary changes its
        /// hash, so it is no longer found there.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ScheduledEventTaskId != Guid.Empty)
            {
                return this.ScheduledEventTaskId.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

        #endregion
    }
}
