namespace DravoDex.DravoDexApi
{
    using System;
    using System.Configuration;
    using System.Globalization;
    using System.ServiceModel;
    using System.Text;
    using System.Text.RegularExpressions;

    using Microsoft.Http;
    using Microsoft.Http.Headers;

    using DorlaBex.Callezo.DataStructureExtensions;
    using DorlaBex.MediaLoader.Contracts;

    using DravoDex.DravoDexApi.FileUploadService;
    using DravoDex.DravoDexApi.SamVibeClientService;
    using DravoDex.DravoDexApi.SamVibeSyncService;

    using DravoDex.Shared.Utilities;

    /// <summary>
    /// Proxy Client Factory for the DravoDexApi service endpoints.
    /// </summary>
    public static class ProxyClientFactory
    {
        /// <summary>
        /// The config key for the default client endpoint.
        /// </summary>
        public const string DefaultEndpointConfigurationName = "WSHttpBinding_ISamVibeClientService_Default";

        /// <summary>
        /// The config key for the client endpoint used to download the database.
        /// </summary>
        public const string DownloadDatabaseEndpointConfigurationName = "WSHttpBinding_ISamVibeClientService_DownloadDatabase";

        /// <summary>
        /// The config key for the default sync endpoint.
        /// </summary>
        public const string DefaultSyncEndpointConfigurationName = "CompressionBinding_ISamVibeSyncService";

        /// <summary>
        /// The config key for the fallback sync endpoint.
        /// </summary>
        public const string FallbackSyncEndpointConfigurationName = "WSHttpBinding_ISamVibeSyncService";

        private const string APP_VERSION_HTTP_HEADER = "x-app-version";

        #region URL's

        private static readonly Uri MockApiUrl = new Uri("https://mock");

        // The local host can be set in the program's appSettings (LocalApiUrl); it is read on each use.
        private static Uri LocalApiUrl => new Uri(ConfigurationManager.AppSettings["LocalApiUrl"] ?? "https://localhost:444");

        private static readonly Uri SandboxApiUrl = new Uri("https://staging.service.example");

        private static readonly Uri ProductionApiUrl = new Uri("https://service.example");

        private static readonly Uri TritonProductionApiUrl = new Uri("https://alt.service.example");

        #endregion

        private static bool useWsSyncBinding = false;

        /// <summary>
        /// Gets a value indicating whether the current station is a mock station.
        /// </summary>
        public static bool IsMockStation
        {
            get;
            private set;
        }

        /// <summary>
        /// Generates an instance of the client service proxy, with the appropriate credentials set.
        /// </summary>
        /// <param name="formattedUserName">The Username.</param>
        /// <param name="password">The Password.</param>
        /// <param name="configuration">The endpoint configuration to use.</param>
        /// <returns>Client service proxy</returns>
        public static DisposableWrapper<ISamVibeClientService> GenerateDravoDexClient(string formattedUserName, string password, DravoDexConfigurationType configuration)
        {
            // The environment comes from the whole formatted user name, before any prefix is
            // stripped, so the name must still carry any server indicator here.
            var env = EnvironmentResolver.GetEnvironment(formattedUserName);
            SamVibeClientServiceClient client = null;

            // Only these two configuration values pick an endpoint configuration; the client
            // variable is left null for any other value.
            switch (configuration)
            {
                case DravoDexConfigurationType.DefaultConfiguration:
                    client = new SamVibeClientServiceClient(DefaultEndpointConfigurationName);
                    break;

                case DravoDexConfigurationType.FileDownloadConfiguration:
                    client = new SamVibeClientServiceClient(DownloadDatabaseEndpointConfigurationName);
                    break;
            }

            // Behaviors only take effect if they are added before the channel opens, which is why
            // this comes before the proxy is handed out.
            client.Endpoint.Behaviors.Add(new AppVersionHttpEndpointBehavior());
            var wrapper = new DisposableWrapper<ISamVibeClientService>(client);

            // For Backup the address is not overwritten, so the address from the endpoint
            // configuration is used instead.
            if (env != EnvironmentType.Backup)
                client.Endpoint.Address = new EndpointAddress(ResolveUri(env, "SamVibeClientService", "SamVibeClientService"));

            // Only the part before the first colon is sent as the user name, while the environment
            // was resolved from the full string.
            client.ClientCredentials.UserName.UserName = GetUsername(formattedUserName);
            client.ClientCredentials.UserName.Password = password;

            return wrapper;
        }

        /// <summary>
        /// Generates an instance of the client service proxy with the default configuration.
        /// </summary>
        /// <param name="formattedUserName">The Username.</param>
        /// <param name="password">The Password.</param>
        /// <returns>Client service proxy</returns>
        public static DisposableWrapper<ISamVibeClientService> GenerateDravoDexClient(string formattedUserName, string password)
        {
            return GenerateDravoDexClient(formattedUserName, password, DravoDexConfigurationType.DefaultConfiguration);
        }

        /// <summary>
        /// Generates an instance of the sync service proxy.
        /// </summary>
        /// <param name="formattedUserName">The Username.</param>
        /// <param name="password">The Password.</param>
        /// <returns>Sync service proxy</returns>
        public static DisposableWrapper<ISamVibeSyncService> GenerateSamVibeSyncClient(string formattedUserName, string password)
        {
            // The flag chooses the binding configuration here and the endpoint segment below. Both
            // must come from the same flag, or the binding would be paired with the other
            // binding's endpoint.
            var client = new SamVibeSyncServiceClient(useWsSyncBinding ? FallbackSyncEndpointConfigurationName : DefaultSyncEndpointConfigurationName);
            MethodKnownTypesSerializerBehavior.ApplyTo(client.Endpoint.Contract);
            client.Endpoint.Behaviors.Add(new AppVersionHttpEndpointBehavior());
            var wrapper = new DisposableWrapper<ISamVibeSyncService>(client);

            // As with the client service, Backup keeps the configured address.
            var env = EnvironmentResolver.GetEnvironment(formattedUserName);
            if (env != EnvironmentType.Backup)
                client.Endpoint.Address = new EndpointAddress(ResolveUri(env, "SamVibeSyncService", useWsSyncBinding ? "wsSamVibeSyncService" : "SamVibeSyncService"));

            client.ClientCredentials.UserName.UserName = GetUsername(formattedUserName);
            client.ClientCredentials.UserName.Password = password;

            return wrapper;
        }

        /// <summary>
        /// Generates an instance of the file upload service proxy.
        /// </summary>
        /// <param name="formattedUserName">The Username.</param>
        /// <param name="password">The Password.</param>
        /// <returns>File upload service proxy</returns>
        public static DisposableWrapper<IFileUploadService> GenerateUploadClient(string formattedUserName, string password)
        {
            var client = new FileUploadServiceClient();
            var wrapper = new DisposableWrapper<IFileUploadService>(client);

            var env = EnvironmentResolver.GetEnvironment(formattedUserName);
            if (env != EnvironmentType.Backup)
                client.Endpoint.Address = new EndpointAddress(ResolveUri(env, "FileUploadService", "FileUploadService"));

            // The behavior is added after the address is set. This is still before the channel
            // opens, so the order relative to the address does not matter.
            client.Endpoint.Behaviors.Add(new AppVersionHttpEndpointBehavior());
            client.ClientCredentials.UserName.UserName = GetUsername(formattedUserName);
            client.ClientCredentials.UserName.Password = password;

            return wrapper;
        }

        /// <summary>
        /// Generates a REST client with basic authentication and the application version header set.
        /// </summary>
        /// <param name="formattedUserName">The Username.</param>
        /// <param name="overTheWirePassword">The Password as sent over the wire.</param>
        /// <param name="applicationCurrentVersion">The current application version.</param>
        /// <returns>REST client</returns>
        public static DisposableWrapper<HttpClient> GenerateSamVibeRestClient(string formattedUserName, string overTheWirePassword, IApplicationCurrentVersion applicationCurrentVersion)
        {
            var env = EnvironmentResolver.GetEnvironment(formattedUserName);
            var client = new HttpClient(GetBaseAddress(env));

            // Encoding.ASCII turns any non-ASCII character into '?'. For example, "bob:pw" is sent
            // as "Basic Ym9iOnB3".
            var credentials = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", GetUsername(formattedUserName), overTheWirePassword);
            client.DefaultHeaders.Authorization = new Credential(
                string.Format(CultureInfo.InvariantCulture, "Basic {0}", Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials))),
                new string[0]);
            client.DefaultHeaders.Add(APP_VERSION_HTTP_HEADER, applicationCurrentVersion.ApplicationVersion.ToString());

            return new DisposableWrapper<HttpClient>(client);
        }

        /// <summary>
        /// Switches between the default and the fallback sync binding.
        /// </summary>
        public static void SwitchSyncProxy()
        {
            // This is a process-wide toggle with no locking. It affects every sync proxy created
            // after the call, and calling it twice restores the default binding.
            useWsSyncBinding = !useWsSyncBinding;
        }

        /// <summary>
        /// Resolves the listen URL of the player for the given station.
        /// </summary>
        /// <param name="stationId">The station id.</param>
        /// <param name="userName">The user name.</param>
        /// <returns>The listen URL.</returns>
        public static string ResolvePlayerListenUri(int stationId, string userName)
        {
            var env = EnvironmentResolver.GetEnvironment(userName);
            var baseAddress = GetBaseAddress(env);

            return baseAddress.Replace("/samvibeapi/", string.Format(CultureInfo.InvariantCulture, "/webapi/station/{0}/listen", stationId));
        }

        /// <summary>
        /// Resolves the base address of the REST api for the given environment.
        /// </summary>
        /// <param name="environment">The EnvironmentType for the user.</param>
        /// <returns>The base address.</returns>
        private static string GetBaseAddress(EnvironmentType environment)
        {
            string address = string.Empty;
            // AbsoluteUri ends in "/", so every base address ends in "/samvibeapi/", and
            // ResolvePlayerListenUri depends on that exact text being present.
            const string format = "{0}samvibeapi/";

            switch (environment)
            {
                case EnvironmentType.Local:
                    address = string.Format(CultureInfo.InvariantCulture, format, LocalApiUrl.AbsoluteUri);
                    break;

                case EnvironmentType.Production:
                    // In Production the product brand picks the host: Triton uses the alt host and
                    // Standard uses the main host.
                    switch (ApplicationBrand.Current.ProductType)
                    {
                        case ProductType.Triton:
                            address = string.Format(CultureInfo.InvariantCulture, format, TritonProductionApiUrl.AbsoluteUri);
                            break;

                        case ProductType.Standard:
                            address = string.Format(CultureInfo.InvariantCulture, format, ProductionApiUrl.AbsoluteUri);
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected EnvironmentType for Backup");
                    }

                    break;

                case EnvironmentType.Sandbox:
                    address = string.Format(CultureInfo.InvariantCulture, format, SandboxApiUrl.AbsoluteUri);
                    break;

                case EnvironmentType.Backup:
                    // For Backup the hosts are swapped: Triton uses the main host and Standard
                    // uses the alt host.
                    switch (ApplicationBrand.Current.ProductType)
                    {
                        case ProductType.Triton:
                            address = string.Format(CultureInfo.InvariantCulture, format, ProductionApiUrl.AbsoluteUri);
                            break;

                        case ProductType.Standard:
                            address = string.Format(CultureInfo.InvariantCulture, format, TritonProductionApiUrl.AbsoluteUri);
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected EnvironmentType for Production");
                    }

                    break;

                // Both mock environments share the mock host here, although ResolveUri sends them
                // to the local host.
                case EnvironmentType.MockStation:
                case EnvironmentType.Mock:
                    address = string.Format(CultureInfo.InvariantCulture, format, MockApiUrl.AbsoluteUri);
                    break;

                // Any environment not listed falls back to the local host.
                default:
                    address = string.Format(CultureInfo.InvariantCulture, format, LocalApiUrl.AbsoluteUri);
                    break;
            }

            return address;
        }

        /// <summary>
        /// Resolves the DravoDexApi web service URL based for the given user name.
        /// </summary>
        /// <param name="environment">The DravoDexApi.EnvironmentType for the user.</param>
        /// <param name="serviceName">The name of the DravoDexApi service name (SamVibeClientService, SamVibeSyncService, etc).</param>
        /// <param name="endpoint">The endpoint within the service name</param>
        /// <returns>The Uri to the web service.</returns>
        private static Uri ResolveUri(EnvironmentType environment, string serviceName, string endpoint)
        {
            Uri address = null;
            var relativePath = new Uri(string.Format(CultureInfo.InvariantCulture, "/Services/{0}.svc/{1}", serviceName, endpoint), UriKind.Relative);

            switch (environment)
            {
                case EnvironmentType.Local:
                    address = new Uri(LocalApiUrl, relativePath);
                    break;

                case EnvironmentType.Production:
                    var productType = ApplicationBrand.Current.ProductType;

                    switch (productType)
                    {
                        case ProductType.Triton:
                            address = new Uri(TritonProductionApiUrl, relativePath);
                            break;

                        case ProductType.Standard:
                            address = new Uri(ProductionApiUrl, relativePath);
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected EnvironmentType for Production");
                    }
                    break;

                case EnvironmentType.Sandbox:
                    address = new Uri(SandboxApiUrl, relativePath);
                    break;

                // These are the same swapped hosts as the Backup case in GetBaseAddress.
                case EnvironmentType.Backup:
                    switch (ApplicationBrand.Current.ProductType)
                    {
                        case ProductType.Triton:
                            address = new Uri(ProductionApiUrl, relativePath);
                            break;

                        case ProductType.Standard:
                            address = new Uri(TritonProductionApiUrl, relativePath);
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected EnvironmentType for Production");
                    }

                    break;

                case EnvironmentType.MockStation:
                case EnvironmentType.Mock:
                    address = new Uri(LocalApiUrl, relativePath);
                    break;
            }

            return address;
        }

        /// <summary>
        /// Gets the username from the formattedUserName for Login
        /// </summary>
        /// <param name="formattedUserName">The passed in username, which may or may not be formatted with an indicator pre-pended of the intended server.</param>
        /// <returns>The username to pass to the server.</returns>
        private static string GetUsername(string formattedUserName)
        {
            string username = string.Empty;
            // The lazy group stops at the first colon, so "a:b:c" gives "a". A leading colon, as
            // in ":x", does not match, so the whole string is returned.
            var regex = new Regex(@"(?<username>.+?):.*?", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match match = null;

            // A string with no colon is passed through unchanged.
            if ((match = regex.Match(formattedUserName)).Success)
                username = match.Groups["username"].Value;
            else
                username = formattedUserName;

            return username;
        }
    }
}
