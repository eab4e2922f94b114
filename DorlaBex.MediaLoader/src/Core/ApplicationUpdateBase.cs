/*
 * Decides whether a newer application version should be offered by reading version data from an
 * update manifest, comparing it with the running version and the user's stored choices, and
 * telling subscribers through ApplicationUpdateAvailableEvent. The constructor reads the manifest
 * once and subscribes to the updater's shutdown and update-available events. Both check methods
 * resolve a priority under the shared lock and raise the event only when that priority is not None
 * and differs from lastUpdatePriority. RunApplicationUpdateManager then starts the updater for
 * that priority and records it, so the same priority is not announced or started twice.
 */
using System;
using System.Windows;
using System.Security.Permissions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    public abstract class ApplicationUpdateBase : IApplicationUpdateBase
    {
        /// <summary>
        /// UpdateOption and LastIgnoredVersion are read and written through
        /// UserSelectedApplicationUpdateOption rather than kept in this instance.
        /// </summary>
        public ApplicationUpdateOption UpdateOption { get { return UserSelectedApplicationUpdateOption.SelectedUpdateOption; } set { UserSelectedApplicationUpdateOption.SelectedUpdateOption = value; } }

        public ApplicationUpdatePriority UpdatePriority { get; set; }
        public Version LastIgnoredVersion { get { return UserSelectedApplicationUpdateOption.LastIgnoredVersion; } set { UserSelectedApplicationUpdateOption.LastIgnoredVersion = value; } }
        /// <summary>
        /// The main Window, named by its WindowsBase base type so that the class loads where WPF
        /// is missing (Mono).
        /// </summary>
        public DependencyObject MainWindowReference { get; set; }
        /// <summary>
        /// Set true by any add and false by any remove; CheckApplicationUpdateWithViewModelContext
        /// resolves a priority only while it is true.
        /// </summary>
        public bool UpdateEventHandlerAdded { get; private set; }

        public event EventHandler<ApplicationUpdateEventArgs> ApplicationUpdateAvailableEvent
        {
            add
            {
                lock (locker)
                {
                    UpdateEventHandlerAdded = true;
                    applicationUpdateAvailableEvent += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    UpdateEventHandlerAdded = false;
                    applicationUpdateAvailableEvent -= value;
                }
            }
        }

        private IApplicationUpdater applicationUpdater;
        private IApplicationCurrentVersion applicationCurrentVersion;
        private VersionInfo versionInfo;
        private UpdateManifestManager updateManifestManager;
        /// <summary>
        /// Priority last passed through RunApplicationUpdateManager; starting at None, it is
        /// compared against to suppress repeated events and repeated update starts.
        /// </summary>
        private ApplicationUpdatePriority lastUpdatePriority;
        private EventHandler<ApplicationUpdateEventArgs> applicationUpdateAvailableEvent;
        
        private object locker;

        protected ApplicationUpdateBase(IApplicationUpdater applicationUpdater, IDravoDexPaths dravoDexPaths, IApplicationCurrentVersion applicationCurrentVersion)
        {
            this.applicationUpdater = applicationUpdater;
            this.applicationCurrentVersion = applicationCurrentVersion;
            versionInfo = new VersionInfo();
            updateManifestManager = new UpdateManifestManager(dravoDexPaths);
            lastUpdatePriority = ApplicationUpdatePriority.None;
            locker = new object();

            // The manifest is read only here, so every later check compares against this snapshot.
            UpdateApplicationVersionInfo();

            this.applicationUpdater.ApplicationShutdown += applicationUpdater_applicationShutdown;
            this.applicationUpdater.ApplicationUpdateAvailable += applicationUpdater_applicationUpdateAvailable;
        }

        private void applicationUpdater_applicationUpdateAvailable(object sender, ApplicationUpdateEventArgs e)
        {
            RaiseUpdateAvailableEvent(sender, e);
        }

        private void applicationUpdater_applicationShutdown(object sender, EventArgs e)
        {
            // The updater's shutdown request closes the whole WPF application through
            // Application.Current.
            Application.Current.Shutdown();
        }

        private void RaiseUpdateAvailableEvent(object sender, ApplicationUpdateEventArgs e)
        {
            // With no subscribers nothing is raised; subscribers always receive this instance as
            // sender, not the updater.
            if (applicationUpdateAvailableEvent != null)
            {
                applicationUpdateAvailableEvent(this, e);
            }
        }

        private void UpdateApplicationVersionInfo()
        {
            versionInfo = updateManifestManager.ReadVersionInfo();

            if (versionInfo.ApplicationUpdateCurrentVersion.CompareTo(new Version(0, 0, 0, 0)) == 0)
            {
                versionInfo.ApplicationUpdateCurrentVersion = applicationCurrentVersion.ApplicationVersion;
            }

            if (versionInfo.ApplicationUpdateMinimumVersion.CompareTo(new Version(0, 0, 0, 0)) == 0)
            {
                versionInfo.ApplicationUpdateMinimumVersion = applicationCurrentVersion.ApplicationVersion;
            }

            versionInfo.ApplicationCurrentVersion = applicationCurrentVersion.ApplicationVersion;
        }

        private void ResolveApplicationUpdatePriority()
        {
            ApplicationUpdatePriority updatePriority = ApplicationUpdatePriority.None;

            // Below the manifest's minimum the update is mandatory; below its current version,
            // unless the user ignored that version, optional; never when the user opted out.
            if (UpdateOption != ApplicationUpdateOption.DoNotCheckForUpdate)
            {
                // Example: running 1.0, minimum 1.2, manifest current 1.5 gives MandatoryUpdate;
                // running 1.3 gives Optional unless LastIgnoredVersion is 1.5, in which case None.
                if (versionInfo.ApplicationCurrentVersion < versionInfo.ApplicationUpdateMinimumVersion)
                {
                    updatePriority = ApplicationUpdatePriority.MandatoryUpdate;
                }
                else if (versionInfo.ApplicationCurrentVersion < versionInfo.ApplicationUpdateCurrentVersion
                    && versionInfo.ApplicationUpdateCurrentVersion != LastIgnoredVersion)
                {
                    updatePriority = ApplicationUpdatePriority.Optional;
                }
            }

            UpdatePriority = updatePriority;
        }

        public ApplicationUpdatePriority CheckApplicationUpdateWithViewModelContext()
        {
            lock (locker)
            {
                // Without a subscriber the priority is forced to None, so nothing is reported or
                // later started.
                if (UpdateEventHandlerAdded)
                {
                    ResolveApplicationUpdatePriority();
                    // Example: lastUpdatePriority None and resolved Optional raises the event;
                    // once RunApplicationUpdateManager records Optional, further checks yielding
                    // Optional stay silent.
                    if (lastUpdatePriority != UpdatePriority && UpdatePriority != ApplicationUpdatePriority.None)
                    {
                        RaiseUpdateAvailableEvent(this, new ApplicationUpdateEventArgs(UpdatePriority, UpdateOption));
                    }
                }
                else
                {
                    UpdatePriority = ApplicationUpdatePriority.None;
                }
            }
            return UpdatePriority;
        }

        protected ApplicationUpdatePriority CheckApplicationUpdate()
        {
            lock (locker)
            {
                // Unlike the view-model variant, this resolves regardless of whether anyone
                // subscribed.
                UpdatePriority = ApplicationUpdatePriority.None;
                ResolveApplicationUpdatePriority();
                if (lastUpdatePriority != UpdatePriority && UpdatePriority != ApplicationUpdatePriority.None)
                {
                    RaiseUpdateAvailableEvent(this, new ApplicationUpdateEventArgs(UpdatePriority, UpdateOption));
                }
            }
            return UpdatePriority;
        }

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public void RunApplicationUpdateManager(ApplicationUpdateOption applicationUpdateOption, bool enableWindowsMessaging)
        {
            lock (locker)
            {
                // Same guard as the check methods; lastUpdatePriority is recorded below even when
                // nothing starts, including None.
                if (lastUpdatePriority != UpdatePriority && UpdatePriority != ApplicationUpdatePriority.None)
                {
                    if (enableWindowsMessaging)
                    {
                        // The message hook is added before the update manager starts.
                        applicationUpdater.AddWindowsMessageHook(MainWindowReference);
                    }
                    applicationUpdater.StartUpdateManager(UpdatePriority, applicationUpdateOption, enableWindowsMessaging);
                }
                lastUpdatePriority = UpdatePriority;
            }
        }

        public void IgnoreCurrentAvailableVersion()
        {
            // Suppresses only the Optional result for this exact version; a mandatory update still
            // applies.
            LastIgnoredVersion = versionInfo.ApplicationUpdateCurrentVersion;
        }
    }
}
