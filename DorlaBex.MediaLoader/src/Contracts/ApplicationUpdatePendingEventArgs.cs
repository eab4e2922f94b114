namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    /// <summary>
    /// Whether a process must stop for a pending update, and the service version that requires
    /// it (null when unknown).
    /// </summary>
    public sealed class ApplicationUpdatePendingEventArgs : EventArgs
    {
        public bool Abort { get; set; }

        public Version WebApiVersion { get; set; }
    }
}
