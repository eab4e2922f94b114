/*
 * Represents a task that carries a polymorphic configuration and is serialized through data
 * contracts. The identifier and configuration are stored as data members on private fields, and
 * the description and summary as data-member properties. The station reference is not marked and
 * so stays out of the contract. Assigning a configuration copies its summary onto the task, and
 * TaskData converts the configuration to and from a wrapped string by routing back through the
 * TaskConfig setter.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;


namespace MediaLoader.Model
{
    /// <summary>
    /// Each KnownType names a configuration type the serializer may meet in the _taskConfig member,
    /// which is declared as the base TaskConfig; such types must be listed for the serializer to
    /// handle them there.
    /// </summary>
    [DataContract(Name = "Task")]
    [KnownType(typeof(SwitchPlayblockTaskConfig))]
    [KnownType(typeof(StopStationTaskConfig))]
    [KnownType(typeof(StartStationTaskConfig))]
    [KnownType(typeof(ClearQueueTaskConfig))]
    [KnownType(typeof(SkipToNextTrackTaskConfig))]
    [KnownType(typeof(ChangeRequestTaskConfig))]
    [KnownType(typeof(ShuffleQueueTaskConfig))]
    [KnownType(typeof(QueueSettingTaskConfig))]
    [KnownType(typeof(PlaylistTaskConfig))]
    [KnownType(typeof(AddUrlTaskConfig))]
    [KnownType(typeof(EnqueueUsingLogicConfig))]
    public class Task : ITask, System.ComponentModel.INotifyPropertyChanged
    {
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        [DataMember(Name = "TaskId")]
        private Guid _taskId;
        private string _description;
        private string _summary;
        [DataMemberAttribute(Name = "TaskConfig")]
        private TaskConfig _taskConfig;
        private long _stationReferenceId;

        public virtual System.Guid TaskId
        {
            get
            {
                return this._taskId;
            }
        }

        [DataMember(Name = "Description")]
        public virtual string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                // String inequality compares values, so assigning an equal description raises no
                // notification.
                if (_description != value)
                {
                    _description = value;
                    NotifyPropertyChangedExtensions.RaisePropertyChanged(this, PropertyChanged, () => Description);
                }
            }
        }
        [DataMember(Name = "Summary")]
        public virtual string Summary
        {
            get
            {
                return this._summary;
            }
            set
            {
                if (_summary != value)
                {
                    this._summary = value;
                    NotifyPropertyChangedExtensions.RaisePropertyChanged(this, PropertyChanged, () => Summary);
                }
            }
        }
        protected virtual string TaskData
        {
            get
            {
                return new TaskConfigWrapper(_taskConfig).Serialize();
            }
            set
            {
                TaskConfigWrapper wrapperObj = value.Deserialize<TaskConfigWrapper>();
                // Assigning through the TaskConfig property rather than the field also refreshes
                // Summary from the restored configuration.
                TaskConfig = wrapperObj.TaskConfigItem;
            }
        }

        public virtual ITaskConfig TaskConfig
        {
            get
            {
                return this._taskConfig;
            }
            set
            {
                // The as-cast stores null for any ITaskConfig that does not derive from
                // TaskConfig. In that case Summary is left as it was, but the TaskConfig
                // notification is still raised.
                this._taskConfig = value as TaskConfig;
                // Copy the config's summary into the task before raising the change notification for the config
                if (_taskConfig != null) { Summary = _taskConfig.Summary; }
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, PropertyChanged, () => TaskConfig);
            }
        }

        public virtual long StationReferenceId
        {
            get
            {
                return this._stationReferenceId;
            }
            set
            {
                this._stationReferenceId = value;
            }
        }

        public Task()
        {
        }
        
        public Task(Guid taskId)
        {
            _taskId = taskId;
        }

        /// <summary>
        /// stationStateId sets StationReferenceId; the other constructors leave it at zero.
        /// </summary>
        public Task(Guid taskId, long stationStateId)
        {
            _taskId = taskId;
            _stationReferenceId = stationStateId;
        }

        public virtual bool CanModify()
        {
            // The decision rests on TaskId and Description only; no other field is passed.
            return TaskCanEditValidator.CanModify(TaskId, Description);
        }
    }
}
