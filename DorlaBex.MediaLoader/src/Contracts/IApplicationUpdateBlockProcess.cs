namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    /// <summary>
    /// A process that can tell the application that it must stop because an update is pending.
    /// </summary>
    public interface IApplicationUpdateBlockProcess
    {
        event EventHandler<ApplicationUpdatePendingEventArgs> AbortProcess;
    }
}
