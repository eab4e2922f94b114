/*
 * Base task configuration with a read-only Summary that defaults to a generic text. Subclasses
 * override Summary to describe themselves.
 */
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class TaskConfig : DorlaBex.MediaLoader.Contracts.ITaskConfig
    {
        string summary;

        public TaskConfig()
        {
            summary = "Standard task config";
        }
        
        public virtual string Summary
        {
            get
            {
                return summary;
            }
        }
    }
}
