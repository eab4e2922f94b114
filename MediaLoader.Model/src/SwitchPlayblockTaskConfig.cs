/*
 * Task configuration whose summary is rebuilt from ClockwheelName on each read, as in "Switch to
 * Morning playblock" for a clockwheel named Morning.
 */
using System;
using System.Xml.Schema;
using DorlaBex.MediaLoader.Contracts;
using System.Runtime.Serialization;
using System.Xml.XPath;

namespace MediaLoader.Model
{
    [DataContract]
    public class SwitchPlayblockTaskConfig : TaskConfig, ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            get { return Summarize(); }
        }

        [DataMember]
        public Guid ClockwheelId { get; set; }

        [DataMember]
        public string ClockwheelName { get; set; }

        private string Summarize()
        {
            // Formatted with the current UI culture; a null ClockwheelName yields "Switch to
            // playblock".
            return
                string.Format(
                    System.Globalization.CultureInfo.CurrentUICulture, "Switch to {0} playblock",
                    ClockwheelName);
        }
    }
}
