using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Monitors a single operation. Implementation of <see cref="IOperationMonitor"/>.
    /// </summary>
    internal class OperationMonitor : IOperationMonitor
    {
        private readonly string _description;
        private readonly IAbortable _abortable;
        private readonly INotifiableProgress _progress;

        /// <summary>
        /// Private constructor.
        /// </summary>
        /// <param name="abortable"></param>
        /// <param name="progress"></param>
        /// <param name="description"></param>
        private OperationMonitor(IAbortable abortable, INotifiableProgress progress, string description)
        {
            _description = description;
            _abortable = abortable;
            _progress = progress;
        }

        /// <summary>
        /// Constructs an <see cref="OperationMonitor"/>.
        /// </summary>
        public OperationMonitor(string description, IAbortable abortable, INotifiableProgress progress)
            : this(abortable, progress, description)
        {
        }

        /// <summary>
        /// Constructs an <see cref="OperationMonitor"/>.
        /// </summary>
        public OperationMonitor(string description, IAbortable abortable, INotifiableProgressExtended progress)
            : this(abortable, new ProgressWrapper(progress), description)
        {
        }

        /// <summary>
        /// Get the description of the type of operation.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Get the operation's Abortable implementation.
        /// </summary>
        public IAbortable Abortable
        {
            get { return _abortable; }
        }

        /// <summary>
        /// Get the operation's Progress implementation.
        /// </summary>
        public INotifiableProgress Progress
        {
            get { return _progress; }
        }
    }
}
