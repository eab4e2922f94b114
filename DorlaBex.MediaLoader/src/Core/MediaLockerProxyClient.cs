using System.Threading;
using DravoDex.DravoDexApi;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Uploads media files to the station's media locker: the file upload service hands out the
    /// blob address and is told when all blocks are in, the blocks go to the blob store.
    /// </summary>
    internal sealed class MediaLockerProxyClient
    {
        private readonly string _username;
        private readonly string _password;

        public MediaLockerProxyClient(string username, string password)
        {
            _username = username;
            _password = password;
        }

        /// <summary>
        /// Uploads the file at the media item's location; returns when the service has been told
        /// the upload is complete. Service faults and transport errors pass to the caller.
        /// </summary>
        public void UploadMediaFile(IStation station, IMediaItemReadOnly mediaItem, CancellationToken cancellationToken, UploadProgressCallback progressCallback)
        {
            using (var uploadClient = ProxyClientFactory.GenerateUploadClient(_username, _password))
            {
                using (var uploader = new AzureBlobUploader(uploadClient.Proxy, progressCallback, station.StationId, mediaItem.MediaItemId, mediaItem.MediaLocation, cancellationToken))
                {
                    uploader.Upload();
                }
            }
        }
    }
}
