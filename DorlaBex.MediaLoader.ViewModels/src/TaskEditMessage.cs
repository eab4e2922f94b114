/*
 * Messenger message naming, by Guid, the task to edit; the id is set once by the constructor.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class TaskEditMessage
    {
        public Guid TaskId
        {
            get;
            private set;
        }

        public TaskEditMessage(Guid taskId)
        {
            this.TaskId = taskId;
        }
    }
}
