using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// An available application update: its priority and how it is to be handled.
    /// </summary>
    public class ApplicationUpdateEventArgs : EventArgs
    {
        public ApplicationUpdateEventArgs(ApplicationUpdatePriority updatePriority, ApplicationUpdateOption updateOption)
        {
            UpdatePriority = updatePriority;
            UpdateOption = updateOption;
        }

        public ApplicationUpdatePriority UpdatePriority { get; private set; }

        public ApplicationUpdateOption UpdateOption { get; private set; }
    }
}
