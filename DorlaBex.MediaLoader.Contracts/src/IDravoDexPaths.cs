using System.IO;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// File and folder locations; each getter throws ConfigurationException when the configured
    /// path does not exist.
    /// </summary>
    public interface IDravoDexPaths : IApplicationPaths
    {
        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        DirectoryInfo UserDataServicePath {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        FileInfo LocalDatabaseFile {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        FileInfo DatabaseVersionFile {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationWorkingFolder { get; }

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationBinaryFolder { get; }

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationUpdateFolder {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationDatabaseWorkingFolder {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationDatabaseWorkingFolderAndFileName { get; }

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationUpdateManifestFolderAndFileName {get;}

        /// <exception cref="Exceptions.ConfigurationException">Configuration error, specified path does not exist.</exception>
        string ApplicationPluginsPath {get;}
    }
}
