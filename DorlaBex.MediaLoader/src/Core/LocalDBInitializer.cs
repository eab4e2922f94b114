/*
 * Makes sure a local MediaLoader database matching the current schema version exists, and fetches
 * it from the station service when it does not. Initialize deletes stale files, asks the service
 * for a download URL and polls it until the package is ready. It then downloads the package and
 * unzips the database and version files into the user data folder. Along the way it reports
 * progress steps 7 to 9 and raises InitializationCompleted. Abort cancels the download, blocks
 * until the downloader's completion handler signals, then raises InitializationAborted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Http;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using Xceed.Zip;
using Version = MediaLoader.Model.Version;

namespace DorlaBex.MediaLoader.Core
{
    public sealed class LocalDBInitializer : ILocalDBInitializer
    {
        #region Constants
        /// <summary>
        /// Name of the zip package, saved to and later deleted from the user data folder.
        /// </summary>
        private const string DOWNLOAD_PACKAGE_NAME = "medialoader.zip";
        private const string DOWNLOADED_DATABASE_FILE_NAME = "medialoader.sdf";
        private const string DOWNLOADED_VERSION_NUMBER_FILE_NAME = "Version.xml";
        #endregion

        #region Local Variables
        private IDravoDexStationApiClient stationApiClient;
        private ISimpleFileDownloader fileDownloader;
        private IDravoDexPaths paths;
        private ProgressExtended progressExtended;
        /// <summary>
        /// Created by Abort before cancelling; the completion handler sets it so Abort can resume.
        /// </summary>
        private AutoResetEvent provisioningAbortedResetEvent;
        #endregion

        #region Events
        public event EventHandler InitializationCompleted;
        public event EventHandler InitializationAborted;
        #endregion

        #region Public Properties
        public INotifiableProgressExtended Progress
        {
            get { return progressExtended; }
        }
        #endregion

        #region Constructors
        public LocalDBInitializer(IDravoDexStationApiClient stationApiClient, IDravoDexPaths paths)
        {
            this.stationApiClient = stationApiClient;
            fileDownloader = new SimpleFileDownloader();
            this.paths = paths;

            progressExtended = new ProgressExtended();
            // Progress runs to 9; this class reports only steps 7 (download), 8 (unzip) and 9
            // (done).
            progressExtended.SetLimits(9);

            fileDownloader.DownloadFileCompleted += FileDownloaderDownloadFileCompletedEventHandler;
        }
        #endregion

        #region Public Methods
        public void Initialize()
        {
            if (ShouldInitialize())
            {
                var downloadUri = Provision();
                // A null or empty URL ends initialization with CommunicationFailedException.
                if (string.IsNullOrEmpty(downloadUri))
                {
                    throw new CommunicationFailedException("Unable to generate download URL for database provisioning.");
                }

                // The service needs time to build the package; polling every 5 seconds for up to
                // 20 minutes allows about 240 checks before timing out.
                var dbGenWait = DateTime.UtcNow.AddMinutes(20);

                while (UrlReady(downloadUri) == false)
                {
                    if (DateTime.UtcNow > dbGenWait)
                    {
                        throw new CommunicationFailedException("Database provisioning generation timed out. Please contact support if problem persists.");
                    }

                    Thread.Sleep(TimeSpan.FromSeconds(5));

                }

                Download(downloadUri);
            }
        }

        /// <summary>
        /// The reset event must exist before CancelAsync so the completion handler can find it;
        /// WaitOne blocks the caller until that handler runs.
        /// </summary>
        public void Abort()
        {
            provisioningAbortedResetEvent = new AutoResetEvent(false);
            fileDownloader.CancelAsync();
            provisioningAbortedResetEvent.WaitOne();
            OnInitializationAborted();
        }
        #endregion

        #region Private Methods
        private void FileDownloaderDownloadFileCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A cancelled download is not unzipped; either way, a waiting Abort is released.
            if (!e.Cancelled)
                Unzip();

            // Reads the field once, so the null check and Set act on the same instance.
            var abortedEvent = provisioningAbortedResetEvent;
            if (abortedEvent != null)
                abortedEvent.Set();
        }

        private static bool UrlReady(string url)
        {
            var mlReady = false;

            using (var client = new HttpClient(url))
            {
                using (var response = client.Get())
                {
                    // The package counts as ready only with status 200 and a body over 10 × 1024 =
                    // 10240 bytes; anything smaller is treated as not yet generated.
                    if ((int) response.StatusCode == 200) // 200 OK
                    {
                        long lengthOfFile = response.Content.GetLength();

                        if (lengthOfFile > 10*1024) // 10 KB
                        {
                            mlReady = true;
                        }
                    }
                }
            }

            return mlReady;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns true, after deleting stale files, when a download is needed: no database file; a
        /// database without a version file (the database is deleted); or a version file whose first
        /// Version element differs from Version.SchemaVersion (both are deleted). Only a database
        /// with a matching version returns false.
        /// </summary>
        internal bool ShouldInitialize()
        {
            var shouldInitialize = false;
            if (paths.LocalDatabaseFile.Exists)
            {
                if (paths.DatabaseVersionFile.Exists)
                {
                    var doc = XDocument.Load(paths.DatabaseVersionFile.FullName);

                    if (Version.SchemaVersion != doc.Descendants("Version").FirstOrDefault().Value)
                    {
                        paths.DatabaseVersionFile.Delete();

                        paths.LocalDatabaseFile.Delete();

                        shouldInitialize = true;
                    }
                }
                else
                {
                    paths.LocalDatabaseFile.Delete();

                    shouldInitialize = true;
                }
            }
            else
            {
                shouldInitialize = true;
            }

            return shouldInitialize;
        }
        #endregion
        #region Private Methods
        string Provision()
        {
            string requestUri = stationApiClient.RetrieveClientDatabaseUrl(true);

            return requestUri;
        }

        private void Download(string downloadUri)
        {
            progressExtended.SetProgress(7, "Downloading MediaLoader Databases");

            // The package goes to the same path that Unzip reads from.
            fileDownloader.DownloadFile(downloadUri, Path.Combine(paths.UserDataServicePath.FullName, DOWNLOAD_PACKAGE_NAME));

            Unzip();
        }

        private void Unzip()
        {
            progressExtended.SetProgress(8, "Unzipping MediaLoader Databases");

            var downloadedControlsPackagePath = Path.Combine(paths.UserDataServicePath.FullName, DOWNLOAD_PACKAGE_NAME);
            
            // Extracts only the named database and version files into the user data folder; the
            // package is removed afterwards.
            QuickZip.Unzip(downloadedControlsPackagePath, paths.UserDataServicePath.FullName, DOWNLOADED_DATABASE_FILE_NAME, DOWNLOADED_VERSION_NUMBER_FILE_NAME);

            File.Delete(downloadedControlsPackagePath);

            progressExtended.SetProgress(9, "Completed Successfully");

            OnInitializationCompleted();
        }

        private void OnInitializationCompleted()
        {
            if(InitializationCompleted!=null)
                InitializationCompleted(this,EventArgs.Empty);
        }

        private void OnInitializationAborted()
        {
            if (InitializationAborted != null)
                InitializationAborted(this, EventArgs.Empty);
        }
        #endregion
        #region Dispose Members
        void Dispose(bool isDisposing)
        {
            // fileDownloader is set to null here, so a second Dispose does nothing.
            if (isDisposing && fileDownloader != null)
            {
                fileDownloader.Dispose();
                if (provisioningAbortedResetEvent != null)
                    provisioningAbortedResetEvent.Close();
                fileDownloader = null;
                provisioningAbortedResetEvent = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
