using System;
using System.Globalization;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;

using log4net;

using Unity;

using DorlaBex.Callezo.DataStructureExtensions.Structures;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;

using DravoDex.DravoDexApi;
using DravoDex.DravoDexApi.SamVibeClientService;
using DravoDex.DravoDexApi.FileUploadService;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// This class is NOT threadsafe and SHOULD NOT be used by multiple threads.
    /// It is the responsibility of the CALLER to synchronize access to the client.
    /// 
    /// EG:
    ///     lock (m_client)
    ///     {
    ///         m_client.DoSomething();
    ///     }
    /// </summary>
    internal class DravoDexStationApiClient : IDravoDexStationApiClient
    {
        private readonly string _username;
        private readonly string _password;
        private readonly IStation _station;

        private static readonly ILog logger = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType
        );

        #region Constructors

        [InjectionConstructor]
        public DravoDexStationApiClient(IAuthenticationCredentials credentials, IStation station)
            : this(credentials.UserName, credentials.Password, station)
        { }

        public DravoDexStationApiClient(string username, string password, IStation station)
        {
            _username = username;
            _password = password;
            _station = station;
        }

        #endregion

        /// <summary>
        /// Start playing a station.
        /// </summary>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        public void StartStation()
        {
            try
            {
                // Each call builds a new proxy from the stored credentials and disposes it
                // afterwards, so no connection state is kept between calls.
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    proxy.Proxy.StartStation(_station.StationId);
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new LogOnFailedException("Start station failed. Invalid username or password", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("Start station failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Start station failed. Server communication error", ex);
            }
            catch (FaultException<MinimumAdSpaceRequiredFault>)
            {
                throw;
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Start station failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Stop playing a station
        /// </summary>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        public void StopStation()
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    proxy.Proxy.StopStation(_station.StationId);
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new LogOnFailedException("Stop station failed. Invalid username or password", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("Stop station failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Stop station failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Stop station failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Skip the current track to the next track in the playlsit
        /// </summary>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        public void SkipToNextTrack()
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    proxy.Proxy.SkipToNextTrack(_station.StationId);
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new LogOnFailedException("Skip failed. Invalid username or password", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("Skip failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Skip failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Skip failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Retrieve the station's status
        /// </summary>
        /// <returns>The station's status</returns>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.VersionException">Thrown if application version is not supported by server</exception>
        public StationStatus RetrieveStationStatus()
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    var result = proxy.Proxy.RetrieveStationStatusv2(_station.StationId);
                    return result;
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new LogOnFailedException("Retrieve station status failed. Invalid username or password", ex);
            }
            catch (FaultException<VersionFault> ex)
            {
                throw new VersionException("Application update required.", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("Retrieve station status failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Retrieve station status failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Retrieve station status failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Gets the URL for the clients database dump
        /// </summary>
        /// <returns>The URL for the client database</returns>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        public string RetrieveClientDatabaseUrl(bool async)
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    string result = string.Empty;

                    // Both paths return the URL string directly; the flag only chooses which
                    // service operation is called.
                    if (async == true)
                    {
                        result = proxy.Proxy.RetrieveClientDatabaseUrlAsync(_station.StationId);
                    }
                    else
                    {
                        result = proxy.Proxy.RetrieveClientDatabaseUrl(_station.StationId);
                    }
                    
                    return result;
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new LogOnFailedException("Download client database failed. Invalid username or password", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("Download client database failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Download client database failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Download client database failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Upload a media file to the Media Locker service
        /// </summary>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.LogOnFailedException">Thrown if the user credentials are incorrect</exception>
        /// <exception cref="DorlaBex.MediaLoader.Contracts.CommunicationFailedException">Thrown if any error occured communicating with the server (including network timeout)</exception>
        /// <param name="mediaItem">The meta-data of the media file to upload</param>
        public void UploadMediaFile(IMediaItemReadOnly mediaItem, CancellationToken cancellationToken, UploadProgressCallback progressCallback)
        {
            try
            {
                // Uploads go through a separate media locker client instead of the DravoDex proxy,
                // and this client is not disposed here.
                MediaLockerProxyClient proxy = new MediaLockerProxyClient(_username, _password);
                proxy.UploadMediaFile(_station, mediaItem, cancellationToken, progressCallback);
            }
            catch (MessageSecurityException ex)
            {
                var message = String.Format(CultureInfo.CurrentCulture, "Upload of media file failed: {0} - {1}", mediaItem.Artist, mediaItem.Title);
                throw new LogOnFailedException(message, ex);
            }
            catch (FaultException<StorageLimitFault> ex)
            {
                var message = String.Format(CultureInfo.CurrentCulture, "The cloud storage limit was reached. Please increase your cloud storage to continue uploading media.");
                throw new StorageLimitException(message, ex);
            }
            catch (TimeoutException ex)
            {
                var message = String.Format(CultureInfo.CurrentCulture, "Upload of media file failed: {0} - {1}", mediaItem.Artist, mediaItem.Title);
                throw new CommunicationFailedException(message, ex);
            }
            catch (WebException ex)
            {
                var message = String.Format(CultureInfo.CurrentCulture, "Upload of media file failed: {0} - {1}", mediaItem.Artist, mediaItem.Title);
                throw new CommunicationFailedException(message, ex);
            }
            catch (CommunicationException ex)
            {
                var message = String.Format(CultureInfo.CurrentCulture, "Upload of media file failed: {0} - {1}", mediaItem.Artist, mediaItem.Title);
                throw new CommunicationFailedException(message, ex);
            }
        }

        /// <summary>
        /// Generate a token used to authenticate a virtual audio driver call
        /// </summary>
        /// <returns></returns>
        public DorlaBex.Callezo.DataStructureExtensions.Structures.Tuple<string, string, string> GetToken()
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    var results = proxy.Proxy.GenerateToken(_station.StationId);
                    // The service returns an array, and its first three elements become the tuple;
                    // a shorter array throws IndexOutOfRangeException.
                    return new DorlaBex.Callezo.DataStructureExtensions.Structures.Tuple<string, string, string>(results[0], results[1], results[2]);
                }
            }
            catch (FaultException<AuthenticationFault> ex)
            {
                throw new LogOnFailedException("GetToken failed. Invalid username or password", ex);
            }
            catch (TimeoutException ex)
            {
                throw new CommunicationFailedException("GetToken failed. Server connection timed out", ex);
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("GetToken failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("GetToken failed. Server communication error", ex);
            }
        }

        /// <summary>
        /// Retrieve the maximum storage size for this user
        /// </summary>
        /// <returns></returns>
        public long RetrieveMaximumStorageSize()
        {
            try
            {
                using (var proxy = ProxyClientFactory.GenerateDravoDexClient(_username, _password))
                {
                    var result = proxy.Proxy.RetrieveMaximumStorageSize(_station.StationId);
                    return result;
                }
            }
            catch (FaultException<AuthenticationFault> ex)
            {
                throw new LogOnFailedException("Retrieve storage information failed. Invalid username or password", ex);
            }
            catch (FaultException<VersionFault> ex)
            {
                throw new VersionException("Application update required.", ex);
            }
            catch (TimeoutException ex)
            {
                // No need to bubble up this exception - allows other services still to work temporarily
                logger.Error(ex.Message, ex);
                // A timeout is logged and returns a size of 0 rather than throwing, so callers
                // must treat 0 as possibly unknown and not as a real limit.
                return 0;
            }
            catch (WebException ex)
            {
                throw new CommunicationFailedException("Retrieve storage information failed. Server communication error", ex);
            }
            catch (CommunicationException ex)
            {
                throw new CommunicationFailedException("Retrieve storage information failed. Server communication error", ex);
            }
        }
    }
}
