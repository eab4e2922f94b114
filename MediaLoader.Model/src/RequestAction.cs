using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Types of Request action.
    /// </summary>
    [DataContract]
    public enum RequestAction
    {
        /// <summary>
        /// Let queue action
        /// </summary>
        [EnumMember]
        leaveQueue = 0,
        /// <summary>
        /// Top queue action
        /// </summary>
        [EnumMember]
        topQueue = 1,
        /// <summary>
        /// Bottom queue action
        /// </summary>
        [EnumMember]
        bottomQueue = 2
    }
}
