using System;
using System.Net;
using System.ComponentModel;

namespace ApplicationUpdateManager.Core
{
    /// <summary>
    /// Provides the ability to download a file
    /// </summary>
    public sealed class FileDownloader : IDisposable
    {
        #region Fields

        /// <summary>
        /// The single client serves both the blocking and the asynchronous downloads, so one
        /// instance handles one transfer at a time.
        /// </summary>
        private WebClient fileDownloadWebClient;

        private Uri fileDownloadUri;

        private string fileDestinationPath;

        private bool disposed;         

        #endregion

        #region Properties

        /// <summary>
        /// True whenever the client is idle, so it also reads true before any download has started
        /// or after one was cancelled.
        /// </summary>
        public bool DownloadComplete
        {
            get { return !this.fileDownloadWebClient.IsBusy; }
        }

        public bool IsBusy
        {
            get { return this.fileDownloadWebClient.IsBusy; }
        }

        #endregion

        #region Events

        public event DownloadProgressChangedEventHandler downloadProgressChanged;
        public event AsyncCompletedEventHandler downloadComplete;

        #endregion
        
        #region Ctor

        public FileDownloader()
        {
            this.fileDownloadWebClient = new WebClient();
            // With a null proxy, requests go straight out and ignore the system proxy settings.
            this.fileDownloadWebClient.Proxy = null;               // turn off proxy...

            // Hook-up the events...
            this.fileDownloadWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(fileDownloadWebClient_DownloadProgressChanged);
            this.fileDownloadWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(fileDownloadWebClient_DownloadFileCompleted);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The event is raised on whatever thread the WebClient uses, so subscribers that touch UI
        /// must marshal it.
        /// </summary>
        private void fileDownloadWebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Make sure to raise the event in the main form, so as to let the form know the progress of the download...
            if (this.downloadProgressChanged != null)
            {
                this.downloadProgressChanged(this, e);
            }

        }

        private void fileDownloadWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Make sure to raise the event in the main form, so as to let the form know the download is complete...
            if (this.downloadComplete != null)
            {
                // Also fires on cancel and on failure; subscribers must check Cancelled and Error.
                this.downloadComplete(this, e);
            }
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Downloads a resource to a specified location on the local disk asynchronously.
        /// </summary>
        /// <param name="sourceUri"></param>
        /// <param name="destinationPath"></param>
        public void DownloadFileAsync(Uri sourceUri, string destinationPath)
        {
            this.fileDownloadUri = sourceUri;
            this.fileDestinationPath = destinationPath;

            // Start the download at near real-time...
            this.fileDownloadWebClient.DownloadFileAsync(this.fileDownloadUri, this.fileDestinationPath);
        }

        /// <summary>
        /// Downloads a resource to a specified destination using a blocking call...
        /// </summary>
        /// <param name="sourceUri"></param>
        /// <param name="destinationPath"></param>
        public void DownloadFile(Uri sourceUri, string destinationPath)
        {
            this.fileDownloadUri = sourceUri;
            this.fileDestinationPath = destinationPath;

            // Start the download for the application updater...
            this.fileDownloadWebClient.DownloadFile(this.fileDownloadUri, this.fileDestinationPath);
        }

        /// <summary>
        /// Cancels a pending asynchronous file download
        /// </summary>
        public void CancelDownloadAsync()
        {
            // Ends a pending asynchronous download, which then completes with Cancelled set to
            // true. It has no effect on a blocking DownloadFile call.
            this.fileDownloadWebClient.CancelAsync();
        }

        #endregion

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // After disposal every member that uses the client will fail, because the
                    // field is null.
                    this.fileDownloadWebClient.Dispose();
                    this.fileDownloadWebClient = null;
                }

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
