using System.Threading;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Controls the station and uploads files; calls throw NetworkCommunicationException when the
    /// service cannot be reached.
    /// </summary>
    public interface IDravoDexStationApiClient
    {
        /// <exception cref="NetworkCommunicationException">An error accessing the station service caused the operation to fail.</exception>
        void StartStation();

        /// <exception cref="NetworkCommunicationException">An error accessing the station service caused the operation to fail.</exception>
        void StopStation();

        void SkipToNextTrack();

        /// <exception cref="NetworkCommunicationException">An error accessing the station service caused the operation to fail.</exception>
        StationStatus RetrieveStationStatus();

        /// <summary>
        /// The token stops an upload; the callback reports its progress.
        /// </summary>
        void UploadMediaFile(IMediaItemReadOnly mediaItem, CancellationToken cancellationToken, UploadProgressCallback progressCallback);
        /// <exception cref="NetworkCommunicationException">An error accessing the station service caused the operation to fail.</exception>
        string RetrieveClientDatabaseUrl(bool async);

        /// <exception cref="NetworkCommunicationException">An error accessing the station service caused the operation to fail.</exception>
        long RetrieveMaximumStorageSize();
    }
}
