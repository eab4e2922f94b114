/*
 * Contract for update handling: settable update option, priority and last ignored version, an
 * event carrying an available update, and calls that start the update manager or ignore the
 * offered version.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Tells about available application updates and starts the update manager.
    /// </summary>
    public interface IApplicationUpdateBase
    {
        ApplicationUpdateOption UpdateOption { get; set; }

        ApplicationUpdatePriority UpdatePriority { get; set; }

        Version LastIgnoredVersion { get; set; }

        bool UpdateEventHandlerAdded { get; }

        event EventHandler<ApplicationUpdateEventArgs> ApplicationUpdateAvailableEvent;

        void RunApplicationUpdateManager(ApplicationUpdateOption applicationUpdateOption, bool enableWindowsMessaging);

        void IgnoreCurrentAvailableVersion();
    }
}
