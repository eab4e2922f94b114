using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Synchronization;
using DorlaBex.MediaLoader.ViewModels;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The history, now playing and health screens, which follow the station's plays and its
	/// server log through sync.
	/// </summary>
	[Collection("Server")]
	public class HistoryAndHealthTests
	{
		/// <summary>
		/// HistoryViewModel builds a WPF ListCollectionView, so it can't be made under Mono: the
		/// test starts at the IHistoryList it reads and does what its queue commands do with the
		/// selected entries (their played items looked up in the library, queued top or bottom).
		/// </summary>
		[Fact]
		public void HistoryShowsSyncedPlaysAndQueuesThem()
		{
			using (var session = StationSession.Load(101))
			{
				var history = session.Container.Resolve<IHistoryList>();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var queue = session.Container.Resolve<IQueuePlaylist>();
				var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
				synchronizer.StopSynchronization();
				var station = session.Container.Resolve<IDravoDexStationApiClient>();
				station.StartStation();
				station.SkipToNextTrack();
				synchronizer.ForceSynchronization();
				StationSession.WaitUntil(() => history.RetrieveItems().Count() == 2, "the station's plays");

				var newestFirst = history.RetrieveItems().Select(x => new HistoryItemViewModel(x)).OrderByDescending(x => x.DatePlayed).ToList();
				Assert.Equal(new[] { "Second Song", "First Song" }, newestFirst.Select(x => x.Title));
				queue.AddToBottom(library.RetrieveItems(newestFirst.Select(x => x.PlayedItemId)).ToList());
				queue.AddToTop(library.RetrieveItems(newestFirst.Take(1).Select(x => x.PlayedItemId)).ToList());
				Assert.Equal(new[] { "Second Song", "Second Song", "First Song" }, queue.RetrieveItems().Select(x => x.Item.Title));
			}
		}

		/// <summary>
		/// Now playing follows the plays the station records as it starts and skips, once a sync
		/// pass brings them.
		/// </summary>
		[Fact]
		public void NowPlayingShowsTheLastPlayAndSkipsWhileRunning()
		{
			using (var session = StationSession.Load(101))
			{
				var control = session.Container.Resolve<IStationControl>();
				var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
				synchronizer.StopSynchronization();
				session.Container.Resolve<IQueuePlaylist>().AddToTop(QueueTests.AddTracks(session, "Up Next"));
				var viewModel = new CurrentlyPlayingViewModel();
				Assert.False(viewModel.SkipCommand.CanExecute(null));

				control.AsyncStart();
				StationSession.WaitUntil(() => viewModel.IsStationRunning, "the station to run");
				synchronizer.ForceSynchronization();
				StationSession.WaitUntil(() => viewModel.CurrentlyPlaying != null, "the current track");
				Assert.Equal("First Song", viewModel.CurrentlyPlaying.Title);
				Assert.Equal("Up Next", viewModel.UpNext.Title);
				var onAir = session.Server.Data.Stations.Single(s => s.Id == 101).CurrentTrack;
				viewModel.SkipCommand.Execute(null);
				Assert.False(viewModel.SkipCommand.CanExecute(null));
				StationSession.WaitUntil(() => session.Server.Data.Stations.Single(s => s.Id == 101).CurrentTrack != onAir, "the skip");
				synchronizer.ForceSynchronization();
				StationSession.WaitUntil(() => viewModel.CurrentlyPlaying.Title == "Second Song", "the next track");
				Assert.True(viewModel.SkipCommand.CanExecute(null));
				control.AsyncStop();
			}
		}

		/// <summary>
		/// The health view's entries at its start: the program's own log entries (log4net's
		/// LogEntryAppender, as many as the EventLogEntryDisplayCount setting) and the server's log
		/// of the station's events that sync brought, newest first; a refused start is a warning.
		/// (Entries arriving later are added through Dispatcher.BeginInvoke(delegate, argument),
		/// which Mono's WindowsBase lacks.)
		/// </summary>
		[Fact]
		public void HealthShowsTheProgramsAndTheServersLogEntries()
		{
			using (var session = StationSession.Load(101))
			{
				InitializeLogging();
				var logger = log4net.LogManager.GetLogger(typeof(HistoryAndHealthTests));
				var displayCount = session.Container.Resolve<IMediaLoaderConfiguration>().LogDisplayCount;
				for (int i = 0; i < displayCount; i++)
				{
					logger.Info("Older entry " + i);
				}

				var station = session.Container.Resolve<IDravoDexStationApiClient>();
				station.StartStation();
				station.SkipToNextTrack();
				station.StopStation();
				logger.Error("Upload failed for Night Drive");
				SyncServerLog(session, 3);

				var viewModel = new HealthViewModel();

				Assert.Equal(displayCount, viewModel.Entries.Count);
				var server = viewModel.Entries.Where(x => x.LogSource == Source.Server).ToList();
				Assert.Equal(new[] { "Station 101 stopped.", "Station 101 skipped to: Other Artist - Second Song", "Station 101 started: Sample Artist - First Song" }, server.Select(x => x.Message));
				Assert.All(server, x => Assert.Equal(LogLevel.Info, x.LogEntryLevel));
				Assert.Equal(Source.Client, viewModel.Entries.Single(x => x.Message == "Upload failed for Night Drive").LogSource);
				Assert.Equal(viewModel.Entries.OrderByDescending(x => x.LoggedDate), viewModel.Entries);
			}

			using (var session = StationSession.Load(103))
			{
				InitializeLogging();
				Assert.ThrowsAny<Exception>(() => session.Container.Resolve<IDravoDexStationApiClient>().StartStation());
				SyncServerLog(session, 1);

				var refused = new HealthViewModel().Entries.Single(x => x.LogSource == Source.Server);
				Assert.Equal(LogLevel.Warn, refused.LogEntryLevel);
				Assert.Contains("minimum ad space", refused.Message);
			}
		}

		/// <summary>
		/// Copy puts the selected entries on the clipboard; Send log opens the file browser on the
		/// program's log file (a stand-in explorer.exe on the PATH records its arguments).
		/// </summary>
		[Fact]
		public void HealthCopiesEntriesAndOpensTheLogFilesFolder()
		{
			using (var session = StationSession.Load(101))
			{
				InitializeLogging();
				log4net.LogManager.GetLogger(typeof(HistoryAndHealthTests)).Error("Playlist import failed");
				var viewModel = new HealthViewModel();
				viewModel.AttachSelectedItemsListCommand.Execute(viewModel.Entries.Where(x => x.Message == "Playlist import failed").ToList());

				Assert.True(viewModel.CopyCommand.CanExecute(null));
				viewModel.CopyCommand.Execute(null);
				StationSession.WaitUntil(() => (ClipboardText() ?? string.Empty).Contains("Playlist import failed"), "the clipboard");
				Assert.Contains("Error", ClipboardText());

				var bin = Directory.CreateDirectory(Path.Combine(session.Folder.FullName, "bin"));
				var recorded = Path.Combine(session.Folder.FullName, "explorer-arguments.txt");
				var explorer = Path.Combine(bin.FullName, "explorer.exe");
				File.WriteAllText(explorer, "#!/bin/sh\necho \"$@\" > '" + recorded + "'\n");
				System.Diagnostics.Process.Start("chmod", "+x " + explorer).WaitForExit();
				var path = Environment.GetEnvironmentVariable("PATH");
				Environment.SetEnvironmentVariable("PATH", bin.FullName + Path.PathSeparator + path);
				try
				{
					viewModel.SendLogCommand.Execute(null);
					StationSession.WaitUntil(() => File.Exists(recorded) && File.ReadAllText(recorded).Length > 0, "the file browser");
				}
				finally
				{
					Environment.SetEnvironmentVariable("PATH", path);
				}

				Assert.Equal("/select, " + session.Container.Resolve<IApplicationPaths>().FileLoggerPath.FullName, File.ReadAllText(recorded).Trim());
			}
		}

		private static string ClipboardText()
		{
			string text = null;
			var reader = new Thread(() => text = System.Windows.Forms.Clipboard.GetText());
			reader.SetApartmentState(ApartmentState.STA);
			reader.Start();
			reader.Join();
			return text;
		}

		/// <summary>
		/// log4net configured from the program's app.config, as the bootstrapper's start does (its
		/// type initializer reads the entry assembly's paths, which a test host has not got).
		/// </summary>
		private static void InitializeLogging()
		{
			log4net.Config.XmlConfigurator.Configure();
		}

		/// <summary>A sync pass, until the station's server log holds the given number of entries.</summary>
		private static void SyncServerLog(StationSession session, int entries)
		{
			var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
			var serverLog = session.Container.Resolve<IServerLogEntryList>();
			StationSession.WaitUntil(() =>
			{
				synchronizer.ForceSynchronization();
				return serverLog.RetrieveItems(100).Count() == entries;
			}, "the server's log entries");
		}
	}
}
