/*
 * Parses the last ignored update version from the default settings each time the property is read.
 */
using System;

namespace DorlaBex.MediaLoader.Core
{
    public static class UpdateManifestManagerExtension
    {
        public static Version LastIgnoredVersion
        {
            get
            {
                return new Version(Settings.DefaultInstance.UpdateManagerLastIgnoredVersion);
            }
        }
    }
}
