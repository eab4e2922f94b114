/*
 * Task configuration whose Summary skips the base field and always returns a fixed text for
 * starting the station.
 */
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class StartStationTaskConfig : TaskConfig, DorlaBex.MediaLoader.Contracts.ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get { return Summarize(); }
        }

        private static string Summarize()
        {
            return "Starts the Station";
        }
    }
}
