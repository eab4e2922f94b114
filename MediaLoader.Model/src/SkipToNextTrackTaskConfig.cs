/*
 * Supplies the fixed summary text for the skip-to-next-track task configuration, marked as a data
 * member.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MediaLoader.Model
{
    /// <summary>
    /// Task config: Skip to next track
    /// </summary>
    [DataContract]
    public class SkipToNextTrackTaskConfig : TaskConfig, DorlaBex.MediaLoader.Contracts.ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            // Summary delegates to a static helper that always returns the same literal.
            get { return Summarize(); }
        }

        private static string Summarize()
        {
            return "Play next track immediately";
        }
    }
}
