/*
 * Carries one task configuration in a data contract. The member is typed as the ITaskConfig
 * interface, so the serializer handles only the concrete config types listed as known types. A new
 * config class needs its own KnownType attribute here before a wrapper holding it can be
 * serialized or read back.
 */
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract]
    [KnownType(typeof(ChangeRequestTaskConfig))]
    [KnownType(typeof(ShuffleQueueTaskConfig))]
    [KnownType(typeof(AddUrlTaskConfig))]
    [KnownType(typeof(EnqueueUsingLogicConfig))]
    [KnownType(typeof(PickTrackTaskConfig))]
    [KnownType(typeof(PlaylistTaskConfig))]
    [KnownType(typeof(SkipToNextTrackTaskConfig))]
    [KnownType(typeof(StartStationTaskConfig))]
    [KnownType(typeof(StopStationTaskConfig))]
    [KnownType(typeof(ClearQueueTaskConfig))]
    [KnownType(typeof(QueueSettingTaskConfig))]
    [KnownType(typeof(SwitchPlayblockTaskConfig))]
    internal class TaskConfigWrapper
    {
        public TaskConfigWrapper(ITaskConfig taskConfig)
        {
            TaskConfigItem = taskConfig;
        }

        /// <summary>
        /// Gets and sets the information about the task
        /// </summary>
        [DataMember]
        public ITaskConfig TaskConfigItem { get; internal set; }
    }
}
