using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Fade Type enumeration
    /// </summary>
    [DataContract]
    public enum FadeType
    {
        /// <summary>
        /// None
        /// </summary>
        [EnumMember]
        None = 0,

        /// <summary>
        /// Linear
        /// </summary>
        [EnumMember]
        Linear = 1,

        /// <summary>
        /// Sinusodial
        /// </summary>
        [EnumMember]
        Sinusoidal = 2,

        /// <summary>
        /// Logarithmic
        /// </summary>
        [EnumMember]
        Logarithmic = 3,

        /// <summary>
        /// Exponential
        /// </summary>
        [EnumMember]
        Exponential = 4,

        /// <summary>
        /// Default
        /// </summary>
        [EnumMember]
        Default = 5,
    }
}
