/*
 * Launches the update manager executable from the application's folder and reacts to window
 * messages it sends once a window is hooked. StartUpdateManager records the priority and starts
 * the process. The message handler later reuses that priority when DownloadComplete arrives, and
 * reports it with InstallOnly. Without a prior AddWindowsMessageHook call this class subscribes to
 * no messages.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using log4net;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Starts the update manager program that lies beside the application, and, when window
    /// messaging is on, answers it: its process id when asked, a shutdown when it must install,
    /// and an available update once it has downloaded one.
    /// </summary>
    public sealed class ApplicationUpdater : IApplicationUpdater
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private WindowsMessageDispatcherNativeMethods messageDispatcher;
        /// <summary>
        /// Taken from the latest StartUpdateManager call; a DownloadComplete before any start
        /// reports None.
        /// </summary>
        private ApplicationUpdatePriority lastUpdatePriority = ApplicationUpdatePriority.None;

        public event EventHandler ApplicationShutdown;

        public event EventHandler<ApplicationUpdateEventArgs> ApplicationUpdateAvailable;

        public void AddWindowsMessageHook(DependencyObject window)
        {
            if (window == null)
                throw new ArgumentNullException("window");

            // Only the first call hooks a window; later calls, even with another window, are
            // ignored, so the handler is subscribed once.
            if (messageDispatcher == null)
            {
                // The cast throws InvalidCastException when the object is not a WPF Window.
                messageDispatcher = new WindowsMessageDispatcherNativeMethods((Window)window, ApplicationExecutablePath);
                messageDispatcher.HookUpWindowProc();
                messageDispatcher.MessageReceived += MessageDispatcherMessageReceived;
            }
        }

        public void StartUpdateManager(ApplicationUpdatePriority updatePriority, ApplicationUpdateOption updateOption, bool useWindowsMessaging)
        {
            lastUpdatePriority = updatePriority;

            var startInfo = UpdateManagerStartInfo(updateOption, useWindowsMessaging);
            logger.InfoFormat(CultureInfo.InvariantCulture, "Starting update manager ({0} update): {1} {2}", updatePriority, startInfo.FileName, startInfo.Arguments);
            // The using disposes only the local Process handle; the started program keeps running.
            using (Process.Start(startInfo))
            {
            }
        }

        /// <summary>
        /// The update manager beside the application, with the switches it reads.
        /// </summary>
        internal static ProcessStartInfo UpdateManagerStartInfo(ApplicationUpdateOption updateOption, bool useWindowsMessaging)
        {
            var updateManagerPath = Path.Combine(Path.GetDirectoryName(ApplicationExecutablePath), ApplicationUpdateDefaults.UpdateManagerFileName);
            // Fills the switches format string with, in order, the executable path, the update
            // option and the messaging flag, formatted with the invariant culture.
            var arguments = string.Format(CultureInfo.InvariantCulture, ApplicationUpdateDefaults.UpdateManagerSwitches,
                ApplicationExecutablePath, updateOption, useWindowsMessaging);
            // With UseShellExecute false the file is started directly as an executable rather than
            // through the shell.
            return new ProcessStartInfo(updateManagerPath, arguments) { UseShellExecute = false };
        }

        private static string ApplicationExecutablePath
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(ApplicationUpdater).Assembly;
                // CodeBase is a file URI; LocalPath turns it into a file system path, so a "%20"
                // in the URI becomes a space.
                return new Uri(assembly.CodeBase).LocalPath;
            }
        }

        private void MessageDispatcherMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            switch (e.Message)
            {
                case ApplicationMessage.RequestProcessId:
                    // Replies with this process's id carried in the message parameter.
                    messageDispatcher.SendMessage(ApplicationMessage.RetrieveProcessId, new IntPtr(Process.GetCurrentProcess().Id));
                    break;

                case ApplicationMessage.CloseApplication:
                    // The handler is copied before the null check, so removing it between the
                    // check and the call cannot cause a NullReferenceException.
                    var shutdown = ApplicationShutdown;
                    if (shutdown != null)
                    {
                        shutdown(this, EventArgs.Empty);
                    }
                    break;

                case ApplicationMessage.DownloadComplete:
                    var updateAvailable = ApplicationUpdateAvailable;
                    if (updateAvailable != null)
                    {
                        updateAvailable(this, new ApplicationUpdateEventArgs(lastUpdatePriority, ApplicationUpdateOption.InstallOnly));
                    }
                    break;

                case ApplicationMessage.UpdateManagerNotRunning:
                    logger.Info("The update manager is not running.");
                    break;
            }
        }
    }
}
