using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.ViewModels;
using DorlaBex.MediaLoader.Presentation.QuickStartWizard;
using DravoDex.Bootstrapper;
using DravoDexServer;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// Joins the program's parts as the bootstrapper does, beneath the views (WPF does not run
	/// under Mono): the server stand-in on the port of the tests' LocalApiUrl, sign-in through
	/// the core's log-on client, and a station loaded by ManageStationApplicationState's own
	/// RegisterCoreTypes and LoadStation.
	/// </summary>
	internal sealed class StationSession : IDisposable
	{
		internal const int Port = 47144;
		internal const string UserName = "demo:local";
		internal const string Password = "demo";

		private readonly Thread dispatcherThread;

		/// <summary>
		/// The dispatcher's loop runs in a frame of its own: Mono's Dispatcher.Run uses one frame
		/// for all threads, which the first InvokeShutdown ends for every later dispatcher.
		/// </summary>
		private readonly DispatcherFrame frame = new DispatcherFrame();

		private StationSession(StandInServer server, DirectoryInfo folder)
		{
			this.Server = server;
			this.Folder = folder;
			this.Orchestrator = new RecordingOrchestrator();
			this.Crypto = new CryptographyUtilities();
			this.Version = new ApplicationCurrentVersion();

			// The program's UI thread: a dispatcher running on a thread of its own.
			var ready = new ManualResetEvent(false);
			this.dispatcherThread = new Thread(() =>
			{
				this.Dispatcher = Dispatcher.CurrentDispatcher;
				ready.Set();
				Dispatcher.PushFrame(this.frame);
			}) { IsBackground = true };
			this.dispatcherThread.Start();
			ready.WaitOne();
		}

		public StandInServer Server { get; private set; }

		public DirectoryInfo Folder { get; private set; }

		public Dispatcher Dispatcher { get; private set; }

		public RecordingOrchestrator Orchestrator { get; private set; }

		public ICryptographyUtilities Crypto { get; private set; }

		public IApplicationCurrentVersion Version { get; private set; }

		public IUnityContainer Container { get; private set; }

		public IAuthenticationCredentials Credentials { get; private set; }

		public IStation Station { get; private set; }

		/// <summary>
		/// The station's ManageStationApplicationState (typed object: a member of the WPF
		/// program's type would load it ahead of the service API, see ServiceContractsFirst).
		/// </summary>
		public object State { get; private set; }

		/// <summary>Starts the server stand-in on the sample data (or the data given).</summary>
		public static StationSession Start(string dataFile = null)
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "medialoader-tests-" + Guid.NewGuid().ToString("N")));
			var server = new StandInServer();
			server.Start(Port, dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData.xml"));
			return new StationSession(server, folder);
		}

		/// <summary>Starts the server, signs in and loads the station as the program does.</summary>
		public static StationSession Load(int stationId = 101)
		{
			var session = Start();
			try
			{
				session.SignIn();
				session.LoadStation(stationId);
				return session;
			}
			catch
			{
				session.Dispose();
				throw;
			}
		}

		/// <summary>The container of the sign-in screen, as UnauthenticatedApplicationState builds it.</summary>
		public IUnityContainer SignInContainer()
		{
			var container = new UnityContainer();
			container.RegisterInstance<IApplicationOrchestrator>(this.Orchestrator);
			container.RegisterInstance(this.Version);
			container.RegisterInstance(this.Crypto);
			container.RegisterType<Messenger>(new ContainerControlledLifetimeManager());
			container.RegisterType<IMessenger, Messenger>();
			container.RegisterType<IDravoDexLogOnApiClient, DravoDexLogOnApiClient>();
			container.RegisterType<ILogOnCredentialsConfiguration, LogOnCredentialsConfiguration>();
			return container;
		}

		public void SignIn()
		{
			var client = new DravoDexLogOnApiClient(this.Version);
			this.Credentials = client.LogOn(UserName, this.Crypto.GenerateOverWirePassword(Password));
		}

		/// <summary>
		/// The station container as ManageStationApplicationState's ConfigureContainer fills it
		/// (its WPF views stood in for by plain dependency objects), then its LoadStation run on
		/// this thread.
		/// </summary>
		public void LoadStation(int stationId)
		{
			this.Station = new DravoDexLogOnApiClient(this.Version).RetrieveStations(this.Credentials).Single(s => s.StationId == stationId);

			var plugins = Directory.CreateDirectory(Path.Combine(this.Folder.FullName, "program", "plugins"));
			foreach (var assembly in new[] { typeof(DorlaBex.MediaLoader.Plugins.DefaultTagReaderStrategy).Assembly, typeof(TagLib.File).Assembly })
			{
				File.Copy(assembly.Location, Path.Combine(plugins.FullName, Path.GetFileName(assembly.Location)));
			}

			var appPaths = new ApplicationPaths(
				Path.Combine(this.Folder.FullName, "program", "DravoDex.Bootstrapper.exe"),
				Path.Combine(this.Folder.FullName, "EventLog.log"),
				Directory.CreateDirectory(Path.Combine(this.Folder.FullName, "userdata")).FullName);

			var container = new UnityContainer();
			container.RegisterInstance<IApplicationPaths>(appPaths);
			container.RegisterInstance<IApplicationOrchestrator>(this.Orchestrator);
			container.RegisterInstance(this.Dispatcher);
			container.RegisterInstance(this.Credentials);
			container.RegisterInstance(this.Station);
			container.RegisterInstance(this.Version);
			container.RegisterInstance(this.Crypto);
			container.RegisterInstance<DependencyObject>("TerminateRunningOperationsView", new DependencyObject());
			container.RegisterType<Messenger>(new ContainerControlledLifetimeManager());
			container.RegisterType<IMessenger, Messenger>();
			container.RegisterType<QueueSelectionManager>(new ContainerControlledLifetimeManager());
			Invoke(null, "RegisterCoreTypes", container);
			container.RegisterType<CancellationTokenSource>();
			container.RegisterType<IStateMachine, QuickStartWizardStateMachine>();
			this.Container = container;
			ViewModelContainer.SetContainer(container);

			// LoadStationCompleted's view switch goes through Dispatcher.BeginInvoke(Delegate),
			// which Mono's dispatcher lacks: the load runs here, then the state is made ready.
			this.State = FormatterServices.GetUninitializedObject(typeof(ManageStationApplicationState));
			typeof(ManageStationApplicationState).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this.State, container);
			Invoke(this.State, "LoadStation", container, new ProgressExtended());
			typeof(ManageStationApplicationState).GetField("_isReady", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this.State, true);
		}

		/// <summary>The update check that the station state runs once the station screen is up.</summary>
		public void CheckApplicationUpdate()
		{
			Invoke(null, "CheckApplicationUpdate", this.Container);
		}

		/// <summary>Runs the dispatcher's queue to its end.</summary>
		public void Flush()
		{
			var done = new ManualResetEvent(false);
			this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() => done.Set()));
			Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the dispatcher did not run");
		}

		/// <summary>Waits for a condition that background work makes true.</summary>
		public static void WaitUntil(Func<bool> condition, string what)
		{
			var deadline = DateTime.UtcNow.AddSeconds(30);
			while (!condition())
			{
				Assert.True(DateTime.UtcNow < deadline, "timed out waiting for " + what);
				Thread.Sleep(50);
			}
		}

		public void Dispose()
		{
			if (this.Container != null)
			{
				this.Container.Dispose();
			}

			this.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() => this.frame.Continue = false));
			this.Server.Dispose();
			try
			{
				this.Folder.Delete(true);
			}
			catch (IOException)
			{
			}
		}

		internal static void Invoke(object target, string method, params object[] arguments)
		{
			try
			{
				typeof(ManageStationApplicationState)
					.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
					.Invoke(target, arguments);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>The orchestrator's moves, recorded in place of the screens they open.</summary>
		internal sealed class RecordingOrchestrator : IApplicationOrchestrator
		{
			public readonly List<string> Moves = new List<string>();

			public IAuthenticationCredentials Credentials { get; private set; }

			public IStation Station { get; private set; }

			public void Initialize() { this.Moves.Add("Initialize"); }

			public void SelectStation(IAuthenticationCredentials credentials) { this.Credentials = credentials; this.Moves.Add("SelectStation"); }

			public void ManageStation(IStation station) { this.Station = station; this.Moves.Add("ManageStation"); }

			public void SignOut() { this.Moves.Add("SignOut"); }

			public void Terminate() { this.Moves.Add("Terminate"); }
		}
	}

	/// <summary>Tests that start the server stand-in share its port, so they run one at a time.</summary>
	[CollectionDefinition("Server")]
	public sealed class ServerCollection
	{
	}
}
