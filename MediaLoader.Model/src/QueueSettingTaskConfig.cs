using System.Runtime.Serialization;
using System.Globalization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    /// <summary>
    /// Queue Settings configuration information.
    /// </summary>
    [DataContract]
    public class QueueSettingTaskConfig : TaskConfig, ITaskConfig
    {
        /// <summary>
        /// Gets or sets a value indicating whether to loop the queue.
        /// </summary>
        [DataMember]
        public bool LoopQueue { get; set; }
        
        /// <summary>
        /// Gets or sets the minimum queue size.
        /// </summary>
        [DataMember]
        public int MinimumQueueSize { get; set; }

        /// <summary>
        /// Gets the summary.
        /// </summary>
        [DataMember]
        public override string Summary
        {
            // No setter exists, so on deserialization this member cannot be restored and always
            // reports the fixed text.
            get
            {
                // The format string has no placeholders, so the summary is always this fixed text
                // whatever the culture.
                return string.Format(CultureInfo.CurrentCulture, "Change Queue Settings Task");
            }
        }
    }
}
