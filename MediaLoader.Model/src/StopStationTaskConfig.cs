/*
 * Serializable TaskConfig subtype whose Summary comes from a static helper returning a constant
 * sentence, so every instance reports the same text.
 */
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract]
    public class StopStationTaskConfig : TaskConfig, ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get { return Summarize(); }
        }

        private static string Summarize()
        {
            return "Stops the Station";
        }
    }
}
