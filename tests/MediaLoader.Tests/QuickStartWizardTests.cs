using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Synchronization;
using DorlaBex.MediaLoader.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	[Collection("Server")]
	public class QuickStartWizardTests
	{
		/// <summary>
		/// The quick-start wizard on a station with an empty library, through the state machine the
		/// station container holds and its steps' view models (their WPF views left out). Where a
		/// step's view model can't run under Mono the test does its work and sends its message:
		/// the first step's (its class names WPF drag types) once five tracks queued as its
		/// add-files command queues them are in the library; the station wait's (it ends through
		/// Dispatcher.Invoke, which Mono's dispatcher lacks) once a sync brings the station's first
		/// play; listening's (its command opens a browser). The uploads and the start are real.
		/// </summary>
		[Fact]
		public void TheWizardGoesFromTheFirstUploadsToListening()
		{
			using (var session = StationSession.Load(102))
			{
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var messenger = session.Container.Resolve<IMessenger>();
				var wizard = session.Container.Resolve<IStateMachine>();
				var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
				synchronizer.StopSynchronization();
				Func<StateDescription, bool> reached = step => wizard.CurrentState.StateDescriptor == step;

				// What the shell does on a station whose library is empty.
				Assert.Empty(library.RetrieveAll());
				Assert.True(ApplicationBrand.Current.ShowQuickStartWizard);
				wizard.SetState(wizard.FileUploadState);

				var queue = session.Container.Resolve<IQueuePlaylist>();
				var folder = Path.Combine(session.Folder.FullName, "first");
				var files = Enumerable.Range(1, 5).Select(i => new MediaLocationInfo(MediaFiles.Mp3(Path.Combine(folder, "first" + i + ".mp3"), "First " + i, "The Starters"))).ToList();
				session.Container.Resolve<QueueSelectionManager>().StartUserInsertAction(files[0].RawMediaLocation);
				queue.Insert(files, queue.BottomItem);
				StationSession.WaitUntil(() => library.RetrieveAll().Count() >= QuickStartWizardFileUploadStateViewModel.MinimumMediaItemCount, "the queued tracks in the library");
				messenger.Send(new FileUploadStateCompleteMessage());
				StationSession.WaitUntil(() => reached(StateDescription.State2), "the wait for an uploaded track");

				new QuickStartWizardFileUploadWaitStateViewModel();
				StationSession.WaitUntil(() => reached(StateDescription.State3), "an uploaded track");
				Assert.Contains(library.RetrieveAll(), x => x.MediaStatus == MediaStatus.Available);

				var start = new QuickStartWizardStartStationStateViewModel();
				start.StartStationCommand.Execute(null);
				StationSession.WaitUntil(() => reached(StateDescription.State4), "the wait for the station");

				var history = session.Container.Resolve<IHistoryList>();
				StationSession.WaitUntil(() =>
				{
					synchronizer.ForceSynchronization();
					return history.RetrieveItems().Any();
				}, "the station's first play");
				Assert.StartsWith("First ", history.RetrieveItems().Single().Title);
				messenger.Send(new StartStationWaitStateCompleteMessage());
				StationSession.WaitUntil(() => reached(StateDescription.State5), "the listen step");

				messenger.Send(new ListenStateCompleteMessage());
				StationSession.WaitUntil(() => reached(StateDescription.None), "the wizard's end");
				session.Container.Resolve<IStationControl>().AsyncStop();
			}
		}

		/// <summary>
		/// The wizard's shell as ManageStationView's XAML makes it, on a station with tracks: it is
		/// made, stays hidden in None without content, and hides again when its machine reaches
		/// None from a step. (On an empty library the shell moves its machine through
		/// Dispatcher.Invoke(Delegate), which Mono's dispatcher lacks, and shows the first step's
		/// WPF view, so that branch isn't run here; the step below stands for one whose view WPF
		/// makes.)
		/// </summary>
		[Fact]
		public void TheShellStaysHiddenOnALibraryWithTracksAndHidesAtTheWizardsEnd()
		{
			using (var session = StationSession.Load(101))
			{
				var shell = new QuickStartWizardShellViewModel();
				var wizard = (IStateMachine)typeof(QuickStartWizardShellViewModel).GetField("_stateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shell);
				Thread.Sleep(TimeSpan.FromSeconds(2));
				Assert.False(shell.IsVisible);
				Assert.Null(shell.Content);
				Assert.Equal(StateDescription.None, wizard.CurrentState.StateDescriptor);

				wizard.SetState(new StepWithoutView());
				Assert.Equal(StateDescription.State5, shell.CurrentBreadcrumbState);
				shell.IsVisible = true;
				wizard.SetState(wizard.NoneState);
				StationSession.WaitUntil(() => !shell.IsVisible, "the shell to hide");
			}
		}

		private sealed class StepWithoutView : IStateMachineState
		{
			public StateDescription StateDescriptor
			{
				get { return StateDescription.State5; }
			}

			public DependencyObject Content
			{
				get { return null; }
			}
		}
	}
}
