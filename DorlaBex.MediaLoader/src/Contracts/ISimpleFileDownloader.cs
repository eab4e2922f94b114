/*
 * File downloader abstraction with blocking and asynchronous downloads to a destination path, a
 * busy flag, cancellation, a completion event and disposal.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;
    using System.ComponentModel;

    internal interface ISimpleFileDownloader
    {
        bool IsBusy { get; }

        event AsyncCompletedEventHandler DownloadFileCompleted;

        void CancelAsync();

        void Dispose();

        void DownloadFileAsync(Uri uri, string destinationFilePath);

        void DownloadFile(string uri, string destinationFilePath);
    }
}
