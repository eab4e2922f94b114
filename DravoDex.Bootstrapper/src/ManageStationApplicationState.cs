/*
 * Drives the station-management screen through loading, managing and terminating. The constructor
 * fills a Unity container, shows a progress view and runs LoadStation on a thread-pool thread. Its
 * completion callback marks the state ready and queues the managing view and the update check on
 * the UI dispatcher, or signs out on failure. Termination requests come through the messenger or
 * RequestTerminateApplication and are moved onto the dispatcher. They show a view that winds down
 * running operations, whose result either returns to the managing view or has the orchestrator
 * terminate, switch station or sign out.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Unity;
using Unity.Lifetime;
using NHibernate;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Categories;
using DorlaBex.MediaLoader.Core.Persistence;
using DorlaBex.MediaLoader.Core.Synchronization;
using DorlaBex.MediaLoader.Presentation;
using DorlaBex.MediaLoader.Presentation.QuickStartWizard;
using DorlaBex.MediaLoader.ViewModels;


namespace DravoDex.Bootstrapper
{
	public sealed class ManageStationApplicationState : IApplicationState, IDisposable, INotifyPropertyChanged
	{
		/// <summary>
		/// One logger shared by every instance, named after this class.
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Root container that owns every singleton created for this station; set to null once
		/// disposed.
		/// </summary>
		private IUnityContainer _container;
		/// <summary>
		/// Set only after LoadStation finishes without throwing; until then termination requests
		/// are dropped.
		/// </summary>
		private bool _isReady;

		public ManageStationApplicationState(IApplicationPaths appPaths, IApplicationOrchestrator orchestrator, Dispatcher dispatcher, IAuthenticationCredentials credentials, IStation station, IApplicationCurrentVersion version, ICryptographyUtilities crypto)
		{
			// The container must exist before the loading transition, which resolves views and the
			// dispatcher from it.
			ConfigureContainer(appPaths, orchestrator, dispatcher, credentials, station, version, crypto);
			TransitionToLoadingState();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private DependencyObject _content;
		public DependencyObject Content
		{
			get { return _content; }
			private set
			{
				// A reference comparison, so assigning the view already shown raises no
				// PropertyChanged event.
				if (_content != value)
				{
					this._content = value;
					// The handler is copied to a local so an unsubscribe between the null check
					// and the call cannot leave a null delegate.
					var eh = this.PropertyChanged;
					if (eh != null)
						eh(this, new PropertyChangedEventArgs("Content"));
				}
			}
		}

		public void RequestTerminateApplication()
		{
			// Goes through the same dispatcher path as messenger requests, so it is still ignored
			// until loading has finished.
			HandleTerminateRequestMessage(TerminateRequest.TerminateApplication);
		}

		public void Dispose()
		{
			// The null check makes a second Dispose a no-op.
			if (_container != null)
			{
				// Disposing the root container also disposes the instances it owns through
				// container-controlled lifetimes, such as the session factory registered during
				// loading.
				_container.Dispose();
				_container = null;
			}
		}

		private void TransitionToLoadingState()
		{
			const int totalTask = 1;
			_isReady = false;
			// configure console progress
			var loadingProgress = new ProgressExtended();
			loadingProgress.SetAll(totalTask, "Loading...", 1, showProgress: true, isMarquee: false);
			// A child container keeps the "LoadingProgress" registration out of the root
			// container, while still seeing every root registration.
			var container = _container.CreateChildContainer();
			container.RegisterInstance<INotifiableProgressExtended>("LoadingProgress", loadingProgress);
			// ViewModelContainer points at the child so lookups made through it during loading can
			// find "LoadingProgress"; TransitionToManagingState points it back at the root.
			ViewModelContainer.SetContainer(container);
			Content = container.Resolve<DependencyObject>("ProgressView");
			// execute db synchronize
			Action<IUnityContainer, ProgressExtended> loadAsync = LoadStation;
			// The delegate runs on a thread-pool thread. It is also passed as the async state so
			// LoadStationCompleted can call EndInvoke on it and receive any exception LoadStation
			// threw.
			loadAsync.BeginInvoke(_container, loadingProgress, LoadStationCompleted, loadAsync);
		}

		private void TransitionToManagingState()
		{
			// Restores the root container for view-model lookups, replacing the child used while
			// loading.
			ViewModelContainer.SetContainer(_container);
			// ManageStationView is a named singleton, so a return from the terminate view shows
			// the same instance again.
			Content = _container.Resolve<DependencyObject>("ManageStationView");
			// Resolving ApplicationSignInUpdateMonitor directly or through IApplicationUpdateBase
			// gives one shared instance, so this reference is seen by every user of the monitor.
			_container.Resolve<ApplicationSignInUpdateMonitor>().MainWindowReference = Application.Current.MainWindow;
		}

		/// <summary>
		/// Runs once a station is loaded and its screen, with the update notice, is up: the check
		/// whose event the notice shows, then the sign-in check, which starts the update manager
		/// for a mandatory update.
		/// </summary>
		private static void CheckApplicationUpdate(IUnityContainer container)
		{
			var updateMonitor = container.Resolve<ApplicationSignInUpdateMonitor>();
			updateMonitor.CheckApplicationUpdateWithViewModelContext();
			// The start of the update manager depends only on AbortProcess; when it is false, the
			// station stays as it is.
			if (updateMonitor.AbortProcess())
			{
				updateMonitor.StartUpdateManager();
			}
		}

		/// <summary>
		/// The pending termination kind; null means none is in progress. It is cleared once the
		/// terminate view reports its result.
		/// </summary>
		private TerminateRequest? _terminateRequest;
		private void TransitionToTerminateRequestState(TerminateRequest result)
		{
			//ignore any termination request before Ready
			if (!_isReady) return;
			// single termination request
			if (!_terminateRequest.HasValue)
			{
				// The first request registers for the view's result and swaps in the terminate
				// view; later requests only adjust the stored kind.
				_terminateRequest = result;
				var messenger = _container.Resolve<IMessenger>();
				messenger.Register<TerminateRunningStationResult>(this, HandleTerminateRunningStationResultMessage);
				Content = _container.Resolve<DependencyObject>("TerminateRunningOperationsView");
				return;
			}
			// termination request overrides state transition requests
			if (result == TerminateRequest.TerminateApplication)
			{
				_terminateRequest = result;
			}
			else if (_terminateRequest == TerminateRequest.SwitchStation && result == TerminateRequest.SignOut)
			{
				_terminateRequest = result;
			}
		}

		private void HandleTerminateRequestMessage(TerminateRequest message)
		{
			var dispatcher = _container.Resolve<Dispatcher>();
			var action = new Action<TerminateRequest>(TransitionToTerminateRequestState);
			// Messages may be sent from any thread; queuing on the dispatcher keeps every read and
			// write of _terminateRequest and Content on the UI thread.
			dispatcher.BeginInvoke(action, message);
		}

		private void HandleTerminateRunningStationResultMessage(TerminateRunningStationResult result)
		{
			try
			{
				var messenger = _container.Resolve<IMessenger>();
				// Unregistered first, so the next termination request can register again without
				// producing a duplicate handler.
				messenger.Unregister<TerminateRunningStationResult>(this, HandleTerminateRunningStationResultMessage);
				var dispatcher = _container.Resolve<Dispatcher>();
				if (result == TerminateRunningStationResult.ReturnToStation)
				{
					// The user chose to stay, so the managing view is shown again; the finally
					// block clears the request so the next one starts from scratch.
					dispatcher.BeginInvoke((Action) TransitionToManagingState);
				}
				else if (result == TerminateRunningStationResult.RunningOperationsCompleted || result == TerminateRunningStationResult.AbortedRunningOperations)
				{
					var orchestrator = _container.Resolve<IApplicationOrchestrator>();
					if (_terminateRequest == TerminateRequest.TerminateApplication)
					{
						orchestrator.Terminate();
					}
					else if (_terminateRequest == TerminateRequest.SwitchStation)
					{
						// Switching station passes the same credentials this state was created
						// with, so no new sign-in is needed.
						orchestrator.SelectStation(_container.Resolve<IAuthenticationCredentials>());
					}
					else if (_terminateRequest == TerminateRequest.SignOut)
					{
						orchestrator.SignOut();
					}
					else throw new InvalidOperationException("Unexpected TerminateRequest value");
				}
				else throw new InvalidOperationException("Unexpected TerminateRunningStationResult value");
			}
			finally
			{
				// The request is cleared in every case, including the unexpected-value exceptions
				// above.
				_terminateRequest = null;
			}

		}

		private static bool ParamExists(string param)
		{
			// The first element of GetCommandLineArgs is the program path. Each argument is
			// trimmed and compared case-insensitively but must match whole, so " /nosync " matches
			// "/NOSYNC" and "/NOSYNC=1" does not.
			return Environment.GetCommandLineArgs()
				.Select(x=>x.Trim())
				.Contains(param, StringComparer.OrdinalIgnoreCase);
		}


		// This is executed in a worker thread
		private void LoadStation(IUnityContainer container, ProgressExtended progress)
		{
			var station = container.Resolve<IStation>();
			logger.InfoFormat(CultureInfo.InvariantCulture, "Loading station {0} (sid:{1})", station.StationName, station.StationId);
			var presync = ParamExists("/PRESYNC");
			var fastLoad = ParamExists("/FASTLOAD");
			var matchOnlyFilenames = ParamExists("/MOF");
			// These static fields must be set before IMediaItemLibrary is resolved below, which is
			// when the library reads them.
			MediaItemLibrary._intialEnableFastLoad = fastLoad; // apply settings on initialization
			MediaItemLibrary._initialmatchOnFilenameOnly = matchOnlyFilenames; // apply settings on initialization 
			logger.InfoFormat(CultureInfo.InvariantCulture, "Settings:  Presync={0}, FastLoad={1}, MatchOnlyFilename={2}", presync, fastLoad, matchOnlyFilenames);

			// Database validation
			progress.StepProgress("Provision database");
			var dbInitializer = container.Resolve<LocalDBInitializer>();
			dbInitializer.Initialize();

			//db load session factory
			progress.StepProgress("Loading database session factory");
			// Registered with a container-controlled lifetime, so the container disposes the
			// factory with itself. Anything resolved after this point that takes an
			// ISessionFactory receives this instance.
			container.SafeRegisterInstance<ISessionFactory>(new SessionFactoryLoader(
				container.Resolve<IDravoDexPaths>(),
				station.StationId, container.Resolve<ICryptographyUtilities>())
				.SessionFactory);

			if (presync)
			{
				progress.StepProgress("Synchronizing metadata prior to startup");
				container.Resolve<IMediaLibrarySynchronizer>().ForceSynchronization();
			}

			progress.StepProgress("Starting metadata synchronization");
			// DummyAutoSync is registered under its own type, so it lives as long as the
			// container.
			container.RegisterInstance(new DummyAutoSync(container.Resolve<ISyncRequest>()));

			progress.StepProgress("Loading plugins");
			var dravoDexPaths = container.Resolve<IDravoDexPaths>();
			// load all plugins
			var appPluginPath = dravoDexPaths.ApplicationPluginsPath;
			// A missing plugins folder is logged but does not stop loading; the readers and
			// writers then keep only the strategies they already have.
			if (Directory.Exists(appPluginPath))
			{
				var catalog = new System.ComponentModel.Composition.Hosting.DirectoryCatalog(appPluginPath);
				var pluginContainers = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
				var tagReaders = pluginContainers.GetExportedValues<ITagReaderStrategy>();
				var tagreader = container.Resolve<ITagReader>();
				tagreader.AddStrategies(tagReaders);

				var playlistReaders = pluginContainers.GetExportedValues<IPlaylistReaderStrategy>();
				var playlistreader = container.Resolve<IPlaylistReader>();
				// The playlist strategies are handed over sorted by SupportedFileExtension, so
				// their order does not depend on the order of the plugin files.
				playlistreader.AddPlaylistStrategies(playlistReaders.OrderBy(x => x.SupportedFileExtension));

				var playlistWriters = pluginContainers.GetExportedValues<IPlaylistWriterStrategy>();
				var playlistWriter = container.Resolve<IPlaylistWriter>();
				playlistWriter.AddPlaylistStrategies(playlistWriters.OrderBy(x => x.SupportedFileExtension));
			}
			else
			{
				logger.Fatal("Plugins folder not found: " + appPluginPath);
			}

			//permanent data objects
			progress.StepProgress("Loading Media Library");
			// Each of these singletons is created here on the worker thread, with progress shown
			// for it, so the managing view receives instances that already exist.
			container.Resolve<IMediaItemLibrary>();
			progress.StepProgress("Loading Queue");
			container.Resolve<IQueuePlaylist>();
			progress.StepProgress("Loading Categories");
			container.Resolve<ICategoryManager>();
			progress.StepProgress("Loading History");
			container.Resolve<IHistoryList>();
			progress.StepProgress("Loading Schedule And Rotation");
			container.Resolve<IScheduleAndRotationManagerReadOnly>();
			progress.StepProgress("Resolving root instances");

			container.Resolve<MediaLibraryUploadObserver>(); // initialize MediaLibraryUploadObserver in worker thread 

			// start synchronizer if not turned off
			progress.StepProgress("Starting database sync");
			// With /NOSYNC the synchronizer is not started; /PRESYNC above can still run a forced
			// synchronization.
			if (ParamExists("/NOSYNC"))
			{
				logger.InfoFormat("/NOSYNC flag - syncing not started");
			}
			else
			{
				container.Resolve<IMediaLibrarySynchronizer>().StartSynchronization();
			}

			progress.StepProgress("Checking for a new version");
			// The update check reads the manifest when it is made, so the manifest comes first.
			new UpdateManifestManager(dravoDexPaths).DownloadUpdateManifest();
			container.Resolve<ApplicationSignInUpdateMonitor>();

			// The terminate handler is registered last, so messenger requests are only received
			// once loading has otherwise finished.
			var messenger = _container.Resolve<IMessenger>();
			messenger.Register<TerminateRequest>(this, HandleTerminateRequestMessage);
			progress.StepProgress("Loading...");
		}

		private void SendExceptionMessage(Exception ex)
		{
			// The exception goes out through the shared messenger so whatever listens for
			// initialization failures can report it.
			var exMessage = new ApplicationInitializationExceptionMessage(ex);
			var messenger = _container.Resolve<IMessenger>();
			messenger.Send(exMessage);
		}

		private void LoadStationCompleted(IAsyncResult result)
		{
			try
			{
				var asyncAction = result.AsyncState as Action<IUnityContainer, ProgressExtended>;
				// EndInvoke rethrows any exception from LoadStation, which sends control to the
				// catch block below.
				asyncAction.EndInvoke(result);
				// Set on the callback's thread before the dispatcher work is queued, so
				// termination requests queued afterwards are accepted.
				_isReady = true;
				var dispatcher = _container.Resolve<Dispatcher>();
				dispatcher.BeginInvoke((Action)TransitionToManagingState);
				// Queued after TransitionToManagingState at the same priority, so the update check
				// runs with the managing view shown and the monitor's main window set.
				dispatcher.BeginInvoke((Action)(() => CheckApplicationUpdate(_container)));
			}
			catch (Exception ex)
			{
				logger.Fatal(string.Format(CultureInfo.CurrentCulture, "Error Initializing Application: {0}", ex.Message));
				SendExceptionMessage(ex);
				// On failure the state signs out, and the _isReady flag stays false.
				SignOutToLoginScreen();
			}
		}

		private void SignOutToLoginScreen()
		{
			var orchestrator = _container.Resolve<IApplicationOrchestrator>();
			orchestrator.SignOut();
		}

		private void ConfigureContainer(IApplicationPaths appPaths, IApplicationOrchestrator orchestrator, Dispatcher dispatcher, IAuthenticationCredentials credentials, IStation station, IApplicationCurrentVersion version, ICryptographyUtilities crypto)
		{
			//Container
			_container = new UnityContainer();
			// Each constructor argument is registered as an instance, so later resolves receive
			// these exact objects.
			_container.RegisterInstance(appPaths);
			_container.RegisterInstance(orchestrator);
			_container.RegisterInstance(dispatcher);
			_container.RegisterInstance(credentials);
			_container.RegisterInstance(station);
			_container.RegisterInstance(version);
			_container.RegisterInstance(crypto);

			//Views
			_container.RegisterTypeAsSingleton<DependencyObject, ManageStationView>("ManageStationView");
			// ProgressView and TerminateRunningOperationsView have no lifetime manager, so each
			// termination request builds a new terminate view.
			_container.RegisterType<DependencyObject, ProgressView>("ProgressView");
			_container.RegisterType<DependencyObject, TerminateRunningOperationsView>("TerminateRunningOperationsView");

			//Messenger
			_container.RegisterTypeAsSingleton<IMessenger, Messenger>();

			// Quick Start
			_container.RegisterTypeAsSingleton<DependencyObject, QuickStartWizardShellView>("QuickStartWizardShellView");
			// QueueSelectionManager, like the registrations made by RegisterCoreTypes, is a
			// singleton held by the root container.
			_container.RegisterTypeAsSingleton<QueueSelectionManager>();

			//Core
			RegisterCoreTypes(_container);

			//Plumbling
			_container.RegisterType<CancellationTokenSource>();
			_container.RegisterType<IStateMachine, QuickStartWizardStateMachine>();

			// Lookups made through ViewModelContainer see this root until TransitionToLoadingState
			// points them at its child container.
			ViewModelContainer.SetContainer(_container);
		}

		private static void RegisterCoreTypes(IUnityContainer container)
		{

			container.RegisterTypeAsSingleton<IDravoDexStationApiClient, DravoDexStationApiClient>();
			container.RegisterTypeAsSingleton<IDravoDexPaths, DravoDexApplicationPaths>();
			container.RegisterTypeAsSingleton<IMediaItemLibrary, MediaItemLibrary>();
			container.RegisterTypeAsSingleton<IQueuePlaylist, QueuePlaylist>();
			container.RegisterTypeAsSingleton<IHistoryList, HistoryList>();
			container.RegisterTypeAsSingleton<IServerLogEntryList, ServerLogEntryList>();
			container.RegisterTypeAsSingleton<IScheduleAndRotationManagerReadOnly, ScheduleAndRotationManagerReadOnly>();
			container.RegisterTypeAsSingleton<IStationControl, StationControl>();
			container.RegisterTypeAsSingleton<ICategoryManager, CategoryManager>();
			container.RegisterTypeAsSingleton<MediaLibraryUploadObserver>();
			container.RegisterTypeAsSingleton<IFileUploader, FileUploader>();
			container.RegisterTypeAsSingleton<IUploadQueueRepository, UploadQueueRepository>();
			container.RegisterTypeAsSingleton<SharedSettingManager>();
			container.RegisterTypeAsSingleton<IOperationMonitorManager, DravoDexOperationMonitorManager>();
			container.RegisterTypeAsSingleton<IApplicationUpdater, ApplicationUpdater>();
			// The two-registration overload makes IApplicationUpdateBase and
			// ApplicationSignInUpdateMonitor resolve to one instance, which this class resolves by
			// its concrete type.
			container.RegisterTypeAsSingleton<IApplicationUpdateBase, ApplicationSignInUpdateMonitor>();
			container.RegisterTypeAsSingleton<IAsyncCommandManager, AsyncCommandManager>();
			container.RegisterTypeAsSingleton<UnitOfWorkFactory>();
			container.RegisterTypeAsSingleton<MessagePublisher>();
			container.RegisterTypeAsSingleton<ISyncRequest, SyncRequest>();
			container.RegisterTypeAsSingleton<IMediaLibrarySynchronizer, MediaLibrarySynchronizer>();
			container.RegisterTypeAsSingleton<IPlaylistReader, PlaylistReader>();
			container.RegisterTypeAsSingleton<IPlaylistWriter, PlaylistWriter>();
			container.RegisterTypeAsSingleton<ITagReader, TagReader>();
			container.RegisterTypeAsSingleton<IMediaLoaderConfiguration, MediaLoaderConfiguration>();
			container.RegisterTypeAsSingleton<IClockwheelLineItemManager, ClockwheelLineItemManager>();
			container.RegisterTypeAsSingleton<IDebugFramework, DebugFramework>();
			// Without a lifetime manager, each resolve creates a new LocalDBInitializer.
			container.RegisterType<LocalDBInitializer>();
		}
	}

    /// <summary>
    /// Adds nothing to ContainerControlledLifetimeManager: one instance per registration, owned by
    /// the container. Every call below creates a new one for each registration.
    /// </summary>
    internal class LifeTimeManager : ContainerControlledLifetimeManager
    {

    }

    internal static class UnityContainerExtensions
    {
        internal static void RegisterTypeAsSingleton<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
        {
            // The helper's result is thrown only when it returns an exception, so no-op when it
            // returns null.
            var ex = ErrorGenerator.NullException(container, "container");
            if (ex != null) throw ex;
            // The concrete type holds the singleton and the interface maps onto it, so resolving
            // either gives the one instance.
            container.RegisterType<TTo>(new LifeTimeManager());
            container.RegisterType<TFrom, TTo>();
        }

        internal static void RegisterTypeAsSingleton<TFrom, TTo>(this IUnityContainer container, string name) where TTo : TFrom
        {
            var ex = ErrorGenerator.NullException(container, "container");
            if (ex != null) throw ex;
            // The singleton belongs to the named mapping only. Resolving the concrete type without
            // the name creates a separate instance.
            container.RegisterType<TFrom, TTo>(name, new LifeTimeManager());
        }

        internal static void RegisterTypeAsSingleton<T>(this IUnityContainer container)
        {
            var ex = ErrorGenerator.NullException(container, "container");
            if (ex != null) throw ex;
            // Resolving T itself always returns the same container-owned instance.
            container.RegisterType<T>(new LifeTimeManager());
        }

        internal static void SafeRegisterInstance<TInterface>(this IUnityContainer container, TInterface instance)
        {
            var ex = ErrorGenerator.NullException(container, "container");
            if (ex != null) throw ex;
            // Unlike a plain RegisterInstance call, this passes an explicit container-controlled
            // lifetime, so the container owns the instance and disposes it with itself.
            container.RegisterInstance(instance, new LifeTimeManager());
        }
    }
}
