/*
 * Holds one listener count sample for a station over an interval, with identity taken from a
 * numeric id. Equals and GetHashCode both use that id. Only members marked DataMember take part in
 * serialization, so the id itself is left out.
 */
using System;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// A domain entity must implement an equality comparison in order to determine whether two objects are equal in the domain sense,
    /// without resorting to object identity
    /// </summary>
    [DataContract]
    public class ListenerStats
    {
        private int _listenerStatsId;


        #region DomainEntity Overrides

        public override bool Equals(object obj)
        {
            var result = false;
            if (ReferenceEquals(this, obj))
            {
                result = true;
            }

            else if (obj == null)
            {
                result = false;
            }

            else if (ListenerStatsId <= 0)
            {
                // Ids of zero or below mean no identity, so such objects equal only themselves by
                // reference.
                result = false;
            }

            else
            {
                var other = obj as ListenerStats;
                if (other != null && ListenerStatsId == other.ListenerStatsId)
                {
                    result = true;
                }
            }

            return result;
        }


        public override int GetHashCode()
        {
            // The raw id is the hash, so objects with id 0 all hash alike yet stay unequal; hashed
            // sets still work, only with more collisions.
            return _listenerStatsId;
        }

        #endregion DomainEntity Overrides

        public ListenerStats()
        {
        }

        #region Inline Domain Model Logic

        public virtual int ListenerStatsId
        {
            get { return _listenerStatsId; }
        }

        [DataMember]
        public virtual int StationId { get; set; }

        [DataMember]
        public virtual int Listeners { get; set; }

        [DataMember]
        public virtual UnitInterval Interval { get; set; }

        [DataMember]
        public virtual DateTime DateLogged { get; set; }

        [DataMember]
        public virtual int TSL { get; set; }

        #endregion Inline Domain Model Logic

    }


}
