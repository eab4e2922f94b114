/*
 * Serializable TaskConfig subtype whose only addition is a fixed Summary label; the format string
 * has no placeholders, so the text never varies.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;
using System.Globalization;

namespace MediaLoader.Model
{
    [DataContract]
    public class AddUrlTaskConfig : TaskConfig, ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get { return String.Format(CultureInfo.CurrentCulture, "Add Url Task"); }
        }

    }
}
