using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Creates, finds and removes the station's tasks.
    /// </summary>
    public interface ITaskManager
    {
        IEnumerable<ITask> Tasks { get; }

        /// <summary>
        /// The task config types a user may choose from.
        /// </summary>
        IEnumerable<Type> ConfigurableTaskTypes { get; }

        ITask Add(ITaskConfig taskConfig, string description);

        ITask Add();

        ITask Retrieve(Guid taskId);

        /// <exception cref="InvalidOperationException">A scheduled event still uses the task.</exception>
        void Remove(Guid taskId);
    }
}
