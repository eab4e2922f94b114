using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Units of a time interval.
    /// </summary>
    [DataContract]
    public enum UnitInterval
    {
        /// <summary>
        /// Minute
        /// </summary>
        [EnumMember]
        Minute = 0,
        /// <summary>
        /// Hour
        /// </summary>
        [EnumMember]
        Hour = 1,
        /// <summary>
        /// Day
        /// </summary>
        [EnumMember]
        Day = 2
    }
}
