/*
 * Wraps a single WebClient that downloads a URI into a local file, either blocking or in the
 * background. The client's completion event is re-raised as this object's DownloadFileCompleted
 * with this downloader as sender. Dispose unhooks that event before freeing the client.
 */
using System;
using System.ComponentModel;
using System.Net;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Downloads files over HTTP with a WebClient; DownloadFileCompleted is raised for
    /// asynchronous downloads only.
    /// </summary>
    internal sealed class SimpleFileDownloader : ISimpleFileDownloader
    {
        /// <summary>
        /// Both download methods use this one client, so IsBusy and CancelAsync refer to whichever
        /// download it is running.
        /// </summary>
        private readonly WebClient client = new WebClient();

        public SimpleFileDownloader()
        {
            client.DownloadFileCompleted += ClientDownloadFileCompleted;
        }

        public event AsyncCompletedEventHandler DownloadFileCompleted;

        public bool IsBusy
        {
            get { return client.IsBusy; }
        }

        public void CancelAsync()
        {
            client.CancelAsync();
        }

        public void Dispose()
        {
            // Unhooking first leaves the client holding no reference back to this object.
            client.DownloadFileCompleted -= ClientDownloadFileCompleted;
            client.Dispose();
        }

        public void DownloadFileAsync(Uri uri, string destinationFilePath)
        {
            client.DownloadFileAsync(uri, destinationFilePath);
        }

        public void DownloadFile(string uri, string destinationFilePath)
        {
            client.DownloadFile(uri, destinationFilePath);
        }

        private void ClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Copying the handler first means a subscriber leaving between the null check and the
            // call cannot cause a null call.
            var handler = DownloadFileCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
