/*
 * Shared constants for the application update process: manifest location and file name, database
 * file name, update folder, update manager executable and its command-line switches, and a
 * blocking period.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using System.ServiceModel;
    using System.Windows;

    using Microsoft.Win32;

    using DorlaBex.Callezo.Core;
    using DorlaBex.MediaLoader.Contracts;

    #endregion

    public static class ApplicationUpdateDefaults
    {
        #region Constants and Fields

        public const string ApplicationUpdateManifestUri = @"C:\_vendor_svn\software\Resource For Unit Tests\MediaLoader\Versioning\upgrade.xml";

        public const string ApplicationUpdateManifestFileName = "upgrade.xml";

        public const string ApplicationDatabaseFileName = "MediaLoader.sdf";

        public const string ApplicationUpdateFolder = "Update";

        public const string UpdateManagerFileName = "ApplicationUpdateManager.exe";

        /// <summary>
        /// Composite format string: {0} is the application executable path, wrapped in quotes so
        /// paths with spaces stay one argument, {1} the update option and {2} the windows-messaging
        /// flag.
        /// </summary>
        public const string UpdateManagerSwitches = "/applicationexepathandfilename:\"{0}\" /updateoption:{1} /usewindowsmessaging:{2}";

        public const int ThreadBlockingPeriod = 5;

        #endregion
    }
}
