using System.Security.Policy;
using log4net;
using DravoDex.Shared;
using DorlaBex.MediaLoader.Contracts;
using Microsoft.Win32;
using System.Security.Permissions;

namespace DorlaBex.MediaLoader.Core
{
    public sealed class ApplicationSignInUpdateMonitor : ApplicationUpdateBase
    {
        const bool USE_WINDOWS_MESSAGING = false;

        #region Constructors.
        /// <summary>
        /// Initialise the ApplicationSignInUpdateMonitor object.
        /// The constructor require the ApplicationUpdater object, so we use constructor injection to bring in an instance of the object.
        /// </summary>
        public ApplicationSignInUpdateMonitor(IApplicationUpdater applicationUpdater, IDravoDexPaths dravoDexPaths, IApplicationCurrentVersion applicationCurrentVersion)
            : base(applicationUpdater, dravoDexPaths, applicationCurrentVersion)
        {
        }
        #endregion // Contructors.

        #region Public Methods.
        /// <summary>
        /// Check for new version when signing in and see if the user wants to update.
        /// </summary>
        public bool AbortProcess()
        {
            ApplicationUpdatePriority appUpdatePriority = ApplicationUpdatePriority.None;
            bool abort = false;

            // Check the update priority.
            appUpdatePriority = this.CheckApplicationUpdate();

            // Only a mandatory update aborts; optional priorities and None let sign-in continue.
            if (appUpdatePriority == ApplicationUpdatePriority.MandatoryUpdate)
            {
                abort = true;
            }
            else
            {
                abort = false;
            }

            return abort;
        }

        /// <summary>
        /// LinkDemand checks only the immediate caller for full trust, once when linking, not on
        /// every call.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public void StartUpdateManager()
        {
            // The manager starts without repeating the sign-in version check, and Windows
            // messaging stays off.
            this.RunApplicationUpdateManager(ApplicationUpdateOption.DoNotCheckForUpdate, USE_WINDOWS_MESSAGING);
        }
        #endregion // Public Methods.
    }
}
