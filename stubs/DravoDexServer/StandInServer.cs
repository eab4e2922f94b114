// Stand-in for the service's server (DravoDexServer): this file starts and stops its parts, the
// REST endpoint and the WCF service hosts, on one port of 127.0.0.1.
using System;
using System.Globalization;
using System.ServiceModel;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DravoDex.DravoDexApi.FileUploadService;
using DravoDex.DravoDexApi;
using DravoDex.DravoDexApi.SamVibeClientService;
using DravoDex.DravoDexApi.SamVibeSyncService;

namespace DravoDexServer
{
    /// <summary>
    /// The server, startable in-process (as tests do) or from <see cref="Program"/>.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private ClientDatabaseStore databases;
        private RestEndpoint rest;
        private ServiceHost clientServiceHost;
        private MediaLocker mediaLocker;
        private ServiceHost fileUploadServiceHost;
        private ServiceHost syncServiceHost;

        /// <summary>
        /// The users and stations being served, with their state; null while stopped.
        /// </summary>
        public ServerData Data { get; private set; }

        /// <summary>
        /// The address to set as the client's LocalApiUrl, e.g. http://127.0.0.1:8080.
        /// </summary>
        public Uri BaseAddress { get; private set; }

        /// <summary>
        /// Loads the data file and serves on 127.0.0.1 at the port.
        /// </summary>
        public void Start(int port, string dataFile)
        {
            if (Data != null)
                throw new InvalidOperationException("The server is already started.");

            var data = ServerData.Load(dataFile);
            ICryptographyUtilities crypto = new CryptographyUtilities();
            BaseAddress = new Uri(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}", port));

            try
            {
                databases = new ClientDatabaseStore(crypto);
                rest = new RestEndpoint(port, data, databases, crypto);
                rest.Start();

                clientServiceHost = new ServiceHost(new SamVibeClientService(data, databases));
                clientServiceHost.AddServiceEndpoint(typeof(ISamVibeClientService), Binding(), ServiceAddress("SamVibeClientService", "SamVibeClientService"));
                clientServiceHost.Open();

                mediaLocker = new MediaLocker(port);
                mediaLocker.Start();
                fileUploadServiceHost = new ServiceHost(new FileUploadService(data, mediaLocker));
                fileUploadServiceHost.AddServiceEndpoint(typeof(IFileUploadService), Binding(), ServiceAddress("FileUploadService", "FileUploadService"));
                fileUploadServiceHost.Open();

                // The sync service answers on both endpoints the client switches between.
                syncServiceHost = new ServiceHost(new SamVibeSyncService(data));
                syncServiceHost.AddServiceEndpoint(typeof(ISamVibeSyncService), Binding(), ServiceAddress("SamVibeSyncService", "SamVibeSyncService"));
                syncServiceHost.AddServiceEndpoint(typeof(ISamVibeSyncService), Binding(), ServiceAddress("SamVibeSyncService", "wsSamVibeSyncService"));
                foreach (var endpoint in syncServiceHost.Description.Endpoints)
                    MethodKnownTypesSerializerBehavior.ApplyTo(endpoint.Contract);
                syncServiceHost.Open();
            }
            catch
            {
                Stop();
                throw;
            }

            Data = data;
        }

        public void Stop()
        {
            if (syncServiceHost != null)
            {
                try
                {
                    syncServiceHost.Close();
                }
                catch (CommunicationException)
                {
                    syncServiceHost.Abort();
                }

                syncServiceHost = null;
            }

            if (clientServiceHost != null)
            {
                try
                {
                    clientServiceHost.Close();
                }
                catch (CommunicationException)
                {
                    clientServiceHost.Abort();
                }

                clientServiceHost = null;
            }

            if (fileUploadServiceHost != null)
            {
                fileUploadServiceHost.Abort();
                fileUploadServiceHost = null;
            }

            if (mediaLocker != null)
            {
                mediaLocker.Dispose();
                mediaLocker = null;
            }

            if (rest != null)
            {
                rest.Dispose();
                rest = null;
            }

            databases = null;

            Data = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The address ProxyClientFactory builds for a service's endpoint.
        /// </summary>
        private Uri ServiceAddress(string serviceName, string endpoint)
        {
            return new Uri(BaseAddress, string.Format(CultureInfo.InvariantCulture, "/Services/{0}.svc/{1}", serviceName, endpoint));
        }

        /// <summary>
        /// basicHttpBinding without security (Mono has no WCF message security), with room for
        /// large messages.
        /// </summary>
        private static BasicHttpBinding Binding()
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }
    }
}
