/*
 * Exposes a task's id, description and summary for binding and data-contract serialization, plus a
 * rule deciding whether the task may be edited. Description and Summary change only through
 * protected setters or RefreshFromInstance, and each assignment raises PropertyChanged. CanModify
 * hands the id and description to TaskCanEditValidator, which refuses the task ids in its fixed
 * array and any description starting with "Pick track".
 */
using System;
using System.ComponentModel; // for INotifyPropertyChanged
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract]
    public class TaskReadOnly : ITaskReadOnly, INotifyPropertyChanged
    {
        #region Event Handling

        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Data Members Declarations

        /// <summary>
        /// The private fields carry the data-contract names, so serialization bypasses the
        /// read-only properties; _stationReferenceId has no DataMember and is not part of the
        /// contract.
        /// </summary>
        [DataMember(Name = "TaskId")]
        private Guid _taskId;
        [DataMember(Name = "Description")]
        private string _description;
        [DataMember(Name = "Summary")]
        private string _summary;
        private long _stationReferenceId;

        #endregion

        #region Domain Specific Properties

        public virtual Guid TaskId
        {
            get
            {
                return _taskId;
            }
        }

        public virtual string Description
        {
            get { return _description; }
            protected set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                _description = value;
                this.RaisePropertyChanged(PropertyChanged, () => Description);
            }
        }

        public virtual string Summary
        {
            get { return _summary; }
            protected set
            {
                _summary = value;
                this.RaisePropertyChanged(PropertyChanged, () => Summary);
            }

        }

        public virtual long StationReferenceId
        {
            get
            {
                return _stationReferenceId;
            }
            set
            {
                _stationReferenceId = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskReadOnly" /> class.
        /// </summary>
        public TaskReadOnly()
        {
        }

        #endregion
        /// <summary>
        /// <see cref="Object.ToString()" />
        /// </summary>
        public override string ToString()
        {
            return "Task Item";
        }


        #region RefreshFromInstance

        public virtual void RefreshFromInstance(ITaskReadOnly sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;

            // Copies description then summary, so listeners see two notifications; the id and
            // station reference are left as they are.
            Description = sourceInstance.Description;
            Summary = sourceInstance.Summary;
        }

        #endregion

        public virtual bool CanModify()
        {
            return TaskCanEditValidator.CanModify(TaskId, Description);
        }
    }

    internal static class TaskCanEditValidator
    {
        private static Guid[] taskIds =
            {
                new Guid("00000000-0000-0000-0000-000000000001"),
                new Guid("00000000-0000-0000-0000-000000000002"),
                new Guid("00000000-0000-0000-0000-000000000003"),
                new Guid("00000000-0000-0000-0000-000000000004"),
                new Guid("00000000-0000-0000-0000-000000000005")
            };


        internal static bool CanModify(Guid taskId, string taskDesription)
        {
            bool rv = true;

            // StartsWith here is case-sensitive, so "Pick track 3" blocks editing while "pick
            // track 3" does not; a null description skips that test and leaves only the id check.
            if (taskIds.Any(x => x == taskId) || (taskDesription != null && taskDesription.StartsWith("Pick track")))
                rv = false;

            return rv;
        }
    }
}
