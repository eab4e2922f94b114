using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A task that scheduled events run, as the schedule lists show it.
    /// </summary>
    public interface ITaskReadOnly
    {
        Guid TaskId { get; }

        string Description { get; }

        string Summary { get; }

        /// <summary>
        /// False for the built-in tasks, which may not be edited or removed.
        /// </summary>
        bool CanModify();
    }
}
