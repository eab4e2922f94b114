/*
 * Serializable TaskConfig subtype that only supplies a fixed Summary label; the format call has no
 * placeholders, so its text never changes.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;
using System.Globalization;

namespace MediaLoader.Model
{
    [DataContract]
    public class EnqueueUsingLogicConfig : TaskConfig, ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get { return String.Format(CultureInfo.CurrentCulture,"Enqueue Item using Logic Task"); }
        }
    }
}
