using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.ViewModels;
using DravoDex.DravoDexApi.SamVibeClientService;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	[Collection("Server")]
	public class SignInAndStationTests
	{
		/// <summary>
		/// The sign-in command's own work (its callback opens WPF dialogs on failure, so it can't
		/// run under Mono): the typed credentials kept, the over-the-wire password checked.
		/// </summary>
		[Fact]
		public void SignInKeepsTheCredentialsAndReturnsTheLocalUser()
		{
			using (var session = StationSession.Start())
			{
				var container = session.SignInContainer();
				var configuration = container.Resolve<ILogOnCredentialsConfiguration>();
				// The true flag keeps the over-the-wire password in the saved configuration; the
				// false call at the end must clear it, even as seen through the separately
				// resolved instance.
				var typed = configuration.SetLogOnCredentials(StationSession.UserName, StationSession.Password, true, session.Crypto);

				var credentials = container.Resolve<IDravoDexLogOnApiClient>().LogOn(typed.UserName, typed.OverTheWirePassword);

				Assert.Equal(EnvironmentType.Local, credentials.Environment);
				var saved = container.Resolve<ILogOnCredentialsConfiguration>();
				Assert.Equal(StationSession.UserName, saved.UserName);
				Assert.Equal(typed.OverTheWirePassword, saved.OverTheWirePassword);
				configuration.SetLogOnCredentials(StationSession.UserName, StationSession.Password, false, session.Crypto);
				Assert.Equal(string.Empty, saved.OverTheWirePassword);
			}
		}

		[Fact]
		public void SignInErrorsAreTranslated()
		{
			var client = new DravoDexLogOnApiClient(new ApplicationCurrentVersion());
			var crypto = new CryptographyUtilities();
			// No server has been started yet, so the call can't connect and must end in
			// CommunicationFailedException.
			Assert.Throws<CommunicationFailedException>(() => client.LogOn(StationSession.UserName, crypto.GenerateOverWirePassword(StationSession.Password)));

			using (StationSession.Start())
			{
				Assert.Throws<LogOnFailedException>(() => client.LogOn(StationSession.UserName, crypto.GenerateOverWirePassword("wrong")));
			}

			var data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(data, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData.xml")).Replace("minimumAppVersion=\"0.0.0.0\"", "minimumAppVersion=\"99.0\""));
			using (StationSession.Start(data))
			{
				Assert.Throws<VersionException>(() => client.LogOn(StationSession.UserName, crypto.GenerateOverWirePassword(StationSession.Password)));
			}

			File.Delete(data);
		}

		[Fact]
		public void PickingAStationManagesIt()
		{
			using (var session = StationSession.Start())
			{
				session.SignIn();
				var container = session.SignInContainer();
				// The selection view model resolves its services from the static
				// ViewModelContainer, so the credentials are registered and the container is set
				// before it is constructed.
				container.RegisterInstance(session.Credentials);
				ViewModelContainer.SetContainer(container);

				var viewModel = new SelectStationViewModel();
				// The station list loads in the background after construction; the wait ends when
				// the busy flag drops.
				StationSession.WaitUntil(() => !viewModel.IsBusyRetrievingStations, "the station list");
				var station = viewModel.Stations.Single(s => s.StationId == 101);
				viewModel.ManageStationCommand.Execute(station);

				Assert.Equal(new[] { 101, 102, 103 }, viewModel.Stations.Select(s => s.StationId).OrderBy(id => id));
				// Managing station 101 hands it to the orchestrator, whose station name the sample
				// data gives as Demo Radio.
				Assert.Equal("Demo Radio", session.Orchestrator.Station.StationName);
				Assert.Equal(ResourcePermissions.System_Full_Access, station.Permissions);
			}
		}

		[Fact]
		public void LoadingAStationDownloadsItsDatabaseAndLoadsTheLibrary()
		{
			using (var session = StationSession.Load(101))
			{
				// Loading must leave both database files on disk and fill the library with the
				// sample playlist and at least one separation rule.
				var paths = session.Container.Resolve<IDravoDexPaths>();
				Assert.True(File.Exists(paths.LocalDatabaseFile.FullName));
				Assert.True(File.Exists(paths.DatabaseVersionFile.FullName));
				Assert.Contains(session.Container.Resolve<ICategoryManager>().Categories, c => c.Name == "Example Playlist");
				Assert.NotEmpty(session.Container.Resolve<IScheduleAndRotationManagerReadOnly>().SeparationRules);
			}
		}

		/// <summary>
		/// Station control as the station screen's view model calls it (the view model itself
		/// takes WPF key events, so it can't be made under Mono).
		/// </summary>
		[Fact]
		public void StationControlStartsSkipsAndStops()
		{
			using (var session = StationSession.Load(101))
			{
				var control = session.Container.Resolve<IStationControl>();

				control.AsyncStart();
				StationSession.WaitUntil(() => control.Status.StationState == StationState.Running, "the station to run");
				Assert.Equal(12, control.Status.CurrentListeners);
				var served = session.Server.Data.Stations.Single(s => s.Id == 101);
				var onAir = served.CurrentTrack;
				control.AsyncSkip();
				StationSession.WaitUntil(() => served.CurrentTrack != onAir, "the next track on air");
				control.AsyncStop();
				StationSession.WaitUntil(() => control.Status.StationState == StationState.Stopped, "the station to stop");
			}
		}

		/// <summary>
		/// Leaving the station, signing out and quitting: the station bar's commands send a
		/// TerminateRequest, which the state takes on its dispatcher (Mono's lacks the
		/// BeginInvoke it uses, so the test makes that call) and shows the running-operations
		/// screen; the answer its view model sends moves the orchestrator. Quitting overrides a
		/// pending request, leaving the station doesn't override signing out.
		/// </summary>
		[Fact]
		public void LeavingTheStationSigningOutAndQuittingMoveTheOrchestrator()
		{
			using (var session = StationSession.Load(101))
			{
				var messenger = session.Container.Resolve<GalaSoft.MvvmLight.Messaging.IMessenger>();
				// TransitionToTerminateRequestState is private on the state and is called by
				// reflection, in place of the dispatcher call the station bar's message would
				// make.
				Action<TerminateRequest> request = r => StationSession.Invoke(session.State, "TransitionToTerminateRequestState", r);

				request(TerminateRequest.SwitchStation);
				// The first request sets the state's content to the registered
				// TerminateRunningOperationsView object.
				Assert.Same(session.Container.Resolve<DependencyObject>("TerminateRunningOperationsView"), ((DravoDex.Bootstrapper.ManageStationApplicationState)session.State).Content);
				messenger.Send(TerminateRunningStationResult.RunningOperationsCompleted);
				request(TerminateRequest.SignOut);
				messenger.Send(TerminateRunningStationResult.AbortedRunningOperations);
				request(TerminateRequest.SignOut);
				// A SwitchStation arriving while SignOut is pending doesn't replace it, so the
				// next completed answer signs out.
				request(TerminateRequest.SwitchStation);
				messenger.Send(TerminateRunningStationResult.RunningOperationsCompleted);
				request(TerminateRequest.SwitchStation);
				// TerminateApplication does replace the pending SwitchStation, so the answer that
				// follows terminates.
				request(TerminateRequest.TerminateApplication);
				messenger.Send(TerminateRunningStationResult.RunningOperationsCompleted);
				messenger.Send(TerminateRunningStationResult.RunningOperationsCompleted);

				Assert.Equal(new[] { "SelectStation", "SignOut", "SignOut", "Terminate" }, session.Orchestrator.Moves);
			}
		}

		[Fact]
		public void StationControlFaultsReachTheCaller()
		{
			using (var session = StationSession.Start())
			{
				session.SignIn();
				var stations = new DravoDexLogOnApiClient(session.Version).RetrieveStations(session.Credentials).ToList();
				var withoutAdSpace = new StationControl(new DravoDexStationApiClient(session.Credentials, stations.Single(s => s.StationId == 103)));
				var violated = false;
				// Subscribing before the start means a refusal raised at once is still seen.
				withoutAdSpace.MinimumAdSpaceConstraintViolated += (sender, e) => violated = true;

				withoutAdSpace.AsyncStart();
				StationSession.WaitUntil(() => violated, "the ad space refusal");
				Assert.False(string.IsNullOrEmpty(withoutAdSpace.MinimumAdSpaceConstraintMessage));
				// Station 102 has nothing to play; called directly on the client, that fault must
				// come back as CommunicationFailedException.
				var nothingToPlay = new DravoDexStationApiClient(session.Credentials, stations.Single(s => s.StationId == 102));
				Assert.Throws<CommunicationFailedException>(() => nothingToPlay.StartStation());
				withoutAdSpace.Dispose();
			}
		}
	}
}
