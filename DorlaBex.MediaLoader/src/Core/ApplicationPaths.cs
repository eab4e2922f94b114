/*
 * Wraps three path strings given at construction in read-only file and directory objects exposed
 * through IApplicationPaths; a path that cannot be turned into one is logged as fatal and
 * rethrown.
 */
using System;
using log4net;
using System.IO;
using DorlaBex.MediaLoader.Contracts;
using System.Reflection;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class ApplicationPaths : IApplicationPaths
    {
        private readonly ILog logger =
            LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #region Public Members

        internal ApplicationPaths(string executablePath, string fileLoggerPath, string userDataPath)
        {
            // FileInfo and DirectoryInfo throw for null, empty or malformed paths, not for paths
            // absent on disk; the bare throw keeps the original stack trace after logging.
            try
            {
                this.ExecutablePath = new FileInfo(executablePath);
                this.FileLoggerPath = new FileInfo(fileLoggerPath);
                this.UserDataPath = new DirectoryInfo(userDataPath);
            }
            catch (Exception ex)
            {
                this.logger.Fatal("ApplicationPaths could not be resolved.", ex);
                throw;
            }
        }

        #endregion

        #region IApplicationPaths Members

        public FileInfo ExecutablePath { get; private set; }

        public FileInfo FileLoggerPath { get; private set; }

        public DirectoryInfo UserDataPath { get; private set; }

        #endregion
    }
}
