/*
 * Prepares logging and the root dependency container, then hands control to the orchestrator. The
 * static constructor runs once, before Run or any other use of the class. It works out the
 * executable's path and a per-user data folder, points the log4net rolling file appender at a log
 * file in that folder, and installs an async exception tracker. Run then sets the WPF shutdown
 * mode and registers the state types and shared instances in a new Unity container. Finally it
 * logs the product and version and asks the orchestrator to initialize.
 */
namespace DravoDex.Bootstrapper
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Layout;
    using log4net.Repository;
    using log4net.Repository.Hierarchy;
    using Unity;
    using DorlaBex.Callezo.DataStructureExtensions;
    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.Core;
    using DorlaBex.MediaLoader.ViewModels;
    using DravoDex.Shared.Utilities;

    public sealed class ApplicationBootstrapper
    {
        private const string FILE_LOGGER_FILENAME = "EventLog.log";

        private static readonly ILog logger;
        private static readonly IApplicationPaths appPaths;

        static ApplicationBootstrapper()
        {
            // Order matters here: the logger is fetched first because InitializeLogging writes to
            // it, and paths are detected before logging is set up because the file appender needs
            // the log path.
            logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

            appPaths = DetectPaths();
            InitializeLogging(appPaths);

            InitAsyncExceptionTracker();
        }

        private static IApplicationPaths DetectPaths()
        {
            string location = Assembly.GetEntryAssembly().Location;
            string appDocsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // Check for the product type
            if (ApplicationBrand.Current.ProductType == ProductType.Briretec)
            {
                appDocsPath = Path.Combine(appDocsPath, "Briretec");
            }
            else if (ApplicationBrand.Current.ProductType == ProductType.Tdi)
            {
                appDocsPath = Path.Combine(appDocsPath, "Syvora_Digital");
            }

            // Get the name of the calling process and create a folder path for the log file
            string name = Path.GetFileNameWithoutExtension(location);
            // Example: for an entry assembly named Loader.exe under the Briretec product type, the
            // folder becomes LocalApplicationData\Briretec\Loader and the log file
            // LocalApplicationData\Briretec\Loader\EventLog.log. A product type other than the two
            // checked gets no brand folder.
            appDocsPath = Path.Combine(appDocsPath, name);

            // Path of the log file
            string fileName = Path.Combine(appDocsPath, FILE_LOGGER_FILENAME);

            var pathsParameters = new ApplicationPaths(location, fileName, appDocsPath);

            return pathsParameters;
        }

        private static void InitializeLogging(IApplicationPaths appPaths)
        {
            // Configure logger
            XmlConfigurator.Configure();

            // XmlConfigurator.Configure with no arguments loads the log4net section of the
            // application configuration file. Only the first RollingFileAppender found is then
            // redirected to the per-user log path. If none is configured, the file settings stay
            // as loaded.
            ILoggerRepository repo = LogManager.GetRepository();
            var fileLogger = (RollingFileAppender)repo.GetAppenders().Where(x => x is RollingFileAppender).FirstOrDefault();

            if (fileLogger != null)
            {
                fileLogger.File = appPaths.FileLoggerPath.FullName;
                // log4net applies a changed File only after ActivateOptions, which reopens the
                // appender on the new path.
                fileLogger.ActivateOptions();
            }
            logger.Info("File logger initialized");
        }

        private static void InitAsyncExceptionTracker()
        {
            ActionExtensions.SetTracker(new AsyncExceptionTracker());
        }

        public void Run()
        {
            InternalRun();
        }

        private void InternalRun()
        {
            // With explicit shutdown the application keeps running while windows are swapped or
            // closed; the orchestrator's terminate transition is what calls Shutdown.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var container = new UnityContainer();

            // Both registration steps must finish before the version and the orchestrator are
            // resolved below.
            RegisterApplicationStates(container);
            RegisterInstances(container);

            ViewModelContainer.SetContainer(container);

            logger.Info(string.Format(CultureInfo.CurrentCulture, "{0} {1} starting",
                ApplicationBrand.Current.ProductName,
                container.Resolve<IApplicationCurrentVersion>().ApplicationVersion));
            logger.Info(string.Format(CultureInfo.InvariantCulture, "Local time: {0}, UTC Time: {1}",
                DateTime.Now, DateTime.UtcNow));

            // Initialize only queues the first transition on the dispatcher, so Run returns before
            // the main window is shown.
            container.Resolve<IApplicationOrchestrator>().Initialize();
        }

        private void RegisterApplicationStates(IUnityContainer container)
        {
            // Each state is registered under its ApplicationState name, so the orchestrator can
            // resolve the one matching its current state through _currentState.ToString().
            container.RegisterType<Window, DorlaBex.MediaLoader.Presentation.MainView>("MainView");

            container.RegisterType<DorlaBex.MediaLoader.Contracts.IApplicationState, UnauthenticatedApplicationState>(
                ApplicationState.Unauthenticated.ToString());

            // These are registered on the root, yet the orchestrator resolves them from child
            // containers. A child sees these registrations as well as the credentials or station
            // registered only in that child.
            container.RegisterType<DorlaBex.MediaLoader.Contracts.IApplicationState, AuthenticatedApplicationState>(
                ApplicationState.Authenticated.ToString());

            container.RegisterType<DorlaBex.MediaLoader.Contracts.IApplicationState, ManageStationApplicationState>(
                ApplicationState.ManageStation.ToString());
        }

        private void RegisterInstances(IUnityContainer container)
        {
            var dispatcher = Application.Current.Dispatcher;
            // One Orchestrator object serves as both the main view model and the application
            // orchestrator. It is given the root container, from which it later resolves the main
            // window and states.
            var orchestrator = new Orchestrator(container, dispatcher);

            var cryptoProvider = new CryptographyUtilities();

            // Registered under its declared type IApplicationPaths.
            container.RegisterInstance(appPaths);

            container.RegisterInstance<IMainViewModel>(orchestrator);
            container.RegisterInstance<IApplicationOrchestrator>(orchestrator);
            container.RegisterInstance(dispatcher);
            container.RegisterInstance<ICryptographyUtilities>(cryptoProvider);

            container.RegisterTypeAsSingleton<IApplicationCurrentVersion, ApplicationCurrentVersion>();
        }
    }
}
