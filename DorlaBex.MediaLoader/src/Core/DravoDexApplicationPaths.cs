/*
 * Builds the application's folder and file locations from the supplied application paths, plus a
 * data folder for each environment and station. The constructor computes that folder and creates
 * it on disk if needed. The database and version file paths are fixed at construction. Most other
 * locations are read from the wrapped paths on each access.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using System.IO;
using System.Globalization;
using DravoDex.Shared.Utilities;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The application paths worker classes
    /// </summary>
    internal sealed class DravoDexApplicationPaths : IDravoDexPaths
    {
        /// <summary>
        /// Source of the executable, logger and user data paths; only the constructor assigns it.
        /// </summary>
        private IApplicationPaths paths;

        public FileInfo ExecutablePath
        {
            get
            {
                return paths.ExecutablePath;
            }
        }

        public FileInfo FileLoggerPath
        {
            get
            {
                return paths.FileLoggerPath;
            }
        }

        public DirectoryInfo UserDataPath
        {
            get
            {
                return paths.UserDataPath;
            }
        }

        public DirectoryInfo UserDataServicePath { get; private set; }

        public FileInfo LocalDatabaseFile { get; private set; }

        public FileInfo DatabaseVersionFile { get; private set; }

        public string ApplicationWorkingFolder
        {
            get
            {
                return paths.UserDataPath.FullName;

            }
        }

        public string ApplicationBinaryFolder
        {
            get
            {
                // Uses the folder that contains the executable. For example, C:\App\bin\x.exe
                // gives C:\App\bin.
                return Directory.GetParent(ExecutablePath.FullName).FullName;
            }
        }

        public string ApplicationUpdateFolder
        {
            get
            {
                return Path.Combine(ApplicationWorkingFolder, "Update");
            }
        }

        public string ApplicationDatabaseWorkingFolder
        {
            get
            {
                // Throws rather than returning a path when the service folder was never set.
                if (UserDataServicePath == null)
                {
                    throw new InvalidOperationException("UserDataServicePath not initialized. Use alternative constructor.");
                }
                return UserDataServicePath.FullName;
            }
        }

        public string ApplicationDatabaseWorkingFolderAndFileName
        {
            get
            {
                return Path.Combine(ApplicationDatabaseWorkingFolder, "MediaLoader.sdf");
            }
        }

        public string ApplicationUpdateManifestFolderAndFileName
        {
            get
            {
                return Path.Combine(ApplicationUpdateFolder, "upgrade.xml");
            }
        }

        public string ApplicationPluginsPath
        {
            get
            {
                // Resolves to the same folder as ApplicationBinaryFolder, found with
                // Path.GetDirectoryName, and adds "plugins" to it.
                return Path.Combine(Path.GetDirectoryName(paths.ExecutablePath.FullName), "plugins");
            }
        }

       public DravoDexApplicationPaths(IApplicationPaths appPaths, IStation station, IAuthenticationCredentials authCredentials)
        {
            // The folder name joins the environment prefix and the station id with no separator,
            // formatted with the invariant culture. The database file and the version file both
            // sit inside that folder.
            paths = appPaths;
            
            // Create database paths 
            UserDataServicePath = new DirectoryInfo(Path.Combine(appPaths.UserDataPath.FullName, String.Format(CultureInfo.InvariantCulture, "{0}{1}", EnvironmentResolver.Prefix(authCredentials.Environment), station.StationId)));
            LocalDatabaseFile = new FileInfo(Path.Combine(UserDataServicePath.FullName, "MediaLoader.sdf"));
            DatabaseVersionFile = new FileInfo(Path.Combine(UserDataServicePath.FullName, "Version.xml"));

            // Create directories if needed
            if (!UserDataServicePath.Exists)
            {
                // The folder is created only when it is missing, and CreateDirectory also creates
                // any missing parent folders.
                Directory.CreateDirectory(UserDataServicePath.FullName);
            }
        }
    }
}
