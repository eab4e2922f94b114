using System;
using System.Globalization;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The user's choices about application updates, shared by every updater object and kept in
    /// the user's settings.
    /// </summary>
    public static class UserSelectedApplicationUpdateOption
    {
        public static ApplicationUpdateOption SelectedUpdateOption
        {
            get { return Settings.DefaultInstance.UpdateManagerSelectedUpdateOption; }
            set
            {
                var settings = Settings.DefaultInstance;
                lock (settings)
                {
                    settings.UpdateManagerSelectedUpdateOption = value;
                    settings.Save();
                }
            }
        }

        /// <summary>
        /// The update version the user chose to skip; 0.0.0.0 when none.
        /// </summary>
        public static Version LastIgnoredVersion
        {
            get { return UpdateManifestManagerExtension.LastIgnoredVersion; }
            set
            {
                var settings = Settings.DefaultInstance;
                lock (settings)
                {
                    settings.UpdateManagerLastIgnoredVersion = value == null
                        ? new Version(0, 0, 0, 0).ToString()
                        : value.ToString();
                    settings.Save();
                }
            }
        }
    }
}
