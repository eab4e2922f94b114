/*
 * Supplies a fixed description for the queue-shuffle task configuration, exposed as a serialized
 * data member.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Task config: Shuffle queue
    /// </summary>
    [DataContract]
    public class ShuffleQueueTaskConfig : TaskConfig, DorlaBex.MediaLoader.Contracts.ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get
            {
                // The format string has no placeholders, so the result is always the same text
                // whatever the culture.
                return string.Format(CultureInfo.CurrentCulture, "Randomizes order of items in Queue");
            }
        }
    }
}
