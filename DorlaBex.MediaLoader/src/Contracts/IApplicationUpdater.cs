namespace DorlaBex.MediaLoader.Contracts
{
    using System;
    using System.Windows;

    /// <summary>
    /// Starts the update manager program and reports what it asks of the application.
    /// </summary>
    public interface IApplicationUpdater
    {
        /// <summary>
        /// The update manager asks the application to close, so that it can install.
        /// </summary>
        event EventHandler ApplicationShutdown;

        event EventHandler<ApplicationUpdateEventArgs> ApplicationUpdateAvailable;

        /// <summary>
        /// Lets the update manager reach the application through window messages sent to this
        /// window (a WPF Window; named by its WindowsBase base type, so that the updater loads
        /// where WPF is missing, as under Mono).
        /// </summary>
        void AddWindowsMessageHook(DependencyObject window);

        void StartUpdateManager(ApplicationUpdatePriority updatePriority, ApplicationUpdateOption updateOption, bool useWindowsMessaging);
    }
}
