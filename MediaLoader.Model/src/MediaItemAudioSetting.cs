using System;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Identity is MediaItemId. Every other member is an editable setting.
    /// </summary>
    [DataContract]
    public class MediaItemAudioSetting
    {
        public MediaItemAudioSetting()
        {
        }

        public MediaItemAudioSetting(Guid mediaItemId, double gain, bool? trimSilence, bool? xFade, int? cueStart,
                                     int? cueEnd, int? cueXFade, Fade fadeIn, Fade fadeOut)
        {
            MediaItemId = mediaItemId;
            Gain = gain;
            TrimSilence = trimSilence;
            XFade = xFade;
            CueStart = cueStart;
            CueEnd = cueEnd;
            CueXFade = cueXFade;
            // Each Fade is stored as separate type and duration fields; the Fade itself is not
            // kept.
            FadeInType = fadeIn.FadeType;
            FadeInDuration = fadeIn.Duration;
            FadeOutType = fadeOut.FadeType;
            FadeOutDuration = fadeOut.Duration;
        }

        #region Equals / GetHashCode

        /// <summary>
        /// Determines whether the specified <see cref="Object" /> is equal
        /// to the current <see cref="Object" />.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            //if the objects are in the same memory location, they are the same.
            if (ReferenceEquals(this, obj))
            {
                isEqual = true;

                //if not, compare the objects.
            }
            else if (obj == null)
            {
                isEqual = false;

                //make sure it is the same type
            }
            else if (!(obj is MediaItemAudioSetting))
            {
                isEqual = false;

                //make sure the IDs are not unassigned
            }
            else if (MediaItemId == Guid.Empty)
            {
                // A setting without a MediaItemId equals only itself, which matches the
                // reference-hash fallback in GetHashCode.
                isEqual = false;

                //make sure they are the same type
            }
            else if (obj is MediaItemAudioSetting)
            {
                //do the comparison
                if (MediaItemId == ((MediaItemAudioSetting) obj).MediaItemId)
                    isEqual = true;
            }

            return isEqual;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Keep this in step with Equals, since both key on MediaItemId.
            return MediaItemId != Guid.Empty
                       ? MediaItemId.GetHashCode()
                       : base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Gets/sets primary key value
        /// </summary>
        [DataMember]
        public virtual Guid MediaItemId { get; protected set; }

        [DataMember]
        public virtual double Gain { get; set; }
        [DataMember]
        public virtual bool? TrimSilence { get; set; }

        [DataMember]
        public virtual bool? XFade { get; set; }

        [DataMember]
        public virtual int? CueStart { get; set; }

        [DataMember]
        public virtual int? CueEnd { get; set; }

        [DataMember]
        public virtual int? CueXFade { get; set; }

        [DataMember]
        public virtual FadeType FadeInType { get; set; }

        [DataMember]
        public virtual int? FadeInDuration { get; set; }
        [DataMember]
        public virtual FadeType FadeOutType { get; set; }

        [DataMember]
        public virtual int? FadeOutDuration { get; set; }

        /// <summary>
        /// Copies every audio setting but not MediaItemId, so the target keeps its identity.
        /// </summary>
        public virtual void RefreshFromInstance(MediaItemAudioSetting sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;
            CueEnd = sourceInstance.CueEnd;
            CueStart = sourceInstance.CueStart;
            CueXFade = sourceInstance.CueXFade;
            FadeInDuration = sourceInstance.FadeInDuration;
            FadeInType = sourceInstance.FadeInType;
            FadeOutDuration = sourceInstance.FadeOutDuration;
            FadeOutType = sourceInstance.FadeOutType;
            Gain = sourceInstance.Gain;
            TrimSilence = sourceInstance.TrimSilence;
            XFade = sourceInstance.XFade;
        }
    }
}
