/*
 * Describes a fade for data-contract serialization: a fade type and a nullable duration that stays
 * null unless the two-argument constructor or its setter assigns it.
 */
using System;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class Fade
    {
        public Fade()
        {
        }

        public Fade(FadeType fadeType, int duration)
        {
            this.FadeType = fadeType;
            this.Duration = duration;
        }

        [DataMember]
        public FadeType FadeType { get; set; }

        [DataMember]
        public Int32? Duration { get; set; }
    }
}
