using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Synchronization;
using MediaLoader.Model;
using NHibernate;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The station's library synchronized down from the server stand-in by the station's own
	/// synchronizer, as LoadStation registers and starts it.
	/// </summary>
	[Collection("Server")]
	public class LibrarySyncTests
	{
		/// <summary>
		/// The data file's tracks come down with a sync pass (the station's plays come down the same
		/// way: HistoryAndHealthTests).
		/// </summary>
		[Fact]
		public void TheServersTracksReachTheDatabaseAndTheLibrary()
		{
			using (var session = StationSession.Load(101))
			{
				// Passes run here, one at a time, in place of the background loop.
				var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
				synchronizer.StopSynchronization();
				synchronizer.ForceSynchronization();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var served = session.Server.Data.Stations.Single(s => s.Id == 101).Media;

				using (var database = session.Container.Resolve<ISessionFactory>().OpenStatelessSession())
				{
					Assert.Equal(served.Select(x => x.Title), served.Select(x => database.Get<MediaItem>(x.Id).Title));
				}

				Assert.Equal(served.Select(x => x.Status), served.Select(x => library.RetrieveItem(x.Id).MediaStatus));
			}
		}

		/// <summary>
		/// The synchronizer's conflict rules: a row the server adds that the station already holds
		/// (the default media types) is written over the local one; a row deleted here stays
		/// deleted when the server changes it.
		/// </summary>
		[Fact]
		public void ConflictsFollowTheSynchronizersRules()
		{
			using (var session = StationSession.Load(101))
			{
				var synchronizer = session.Container.Resolve<MediaLibrarySynchronizer>();
				synchronizer.StopSynchronization();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var server = session.Server.Data.Stations.Single(s => s.Id == 101).Library;
				var music = library.MediaTypes.First();
				var mediaItemId = Guid.NewGuid();
				server.Put("MediaItem", MediaItemRow(mediaItemId, music.MediaTypeId));
				synchronizer.ForceSynchronization();
				library.Delete(new[] { mediaItemId });

				server.Put("MediaType", new Dictionary<string, object> { { "MediaTypeId", music.MediaTypeId }, { "TypeName", "Music From The Server" }, { "TypeCode", "MUS" }, { "MediaLibraryReferenceId", 1L } });
				var changed = MediaItemRow(mediaItemId, music.MediaTypeId);
				changed["Title"] = "Changed On The Server";
				server.Put("MediaItem", changed);
				synchronizer.ForceSynchronization();

				Assert.Equal("Music From The Server", library.MediaTypes.Single(x => x.MediaTypeId == music.MediaTypeId).TypeName);
				Assert.Null(library.RetrieveItem(mediaItemId));
				using (var database = session.Container.Resolve<ISessionFactory>().OpenStatelessSession())
				{
					Assert.Null(database.Get<MediaItem>(mediaItemId));
				}
			}
		}

		/// <summary>
		/// The background loop as LoadStation starts it: a pass that finds the server down makes
		/// the loop wait 30 s from its last good pass before it asks again; the next pass brings
		/// what the server holds.
		/// </summary>
		[Fact]
		public void AFailedPassBacksOffAndTheNextPassSucceeds()
		{
			using (var session = StationSession.Load(101))
			{
				var synchronizer = session.Container.Resolve<IMediaLibrarySynchronizer>();
				var progress = synchronizer.Progress;
				StationSession.WaitUntil(() => progress.IsDone && progress.StatusMessage == "Sync completed", "the first pass");
				var passes = 0;
				progress.ProgressChanged += (sender, e) =>
				{
					if (progress.IsDone && progress.StatusMessage == "Sync completed")
						Interlocked.Increment(ref passes);
				};

				session.Server.Stop();
				synchronizer.RequestSynchronization();
				StationSession.WaitUntil(() => passes == 1, "the pass with the server down");

				session.Server.Start(StationSession.Port, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData.xml"));
				session.SignIn();
				var mediaItemId = Guid.NewGuid();
				session.Server.Data.Stations.Single(s => s.Id == 101).Library.Put("MediaItem", MediaItemRow(mediaItemId, session.Container.Resolve<IMediaItemLibrary>().MediaTypes.First().MediaTypeId));
				synchronizer.RequestSynchronization();
				Thread.Sleep(TimeSpan.FromSeconds(3));
				Assert.Equal(1, passes);

				session.Container.Resolve<MediaLibrarySynchronizer>().StopSynchronization();
				synchronizer.ForceSynchronization();
				Assert.NotNull(session.Container.Resolve<IMediaItemLibrary>().RetrieveItem(mediaItemId));
			}
		}

		private static Dictionary<string, object> MediaItemRow(Guid mediaItemId, Guid mediaTypeId)
		{
			return new Dictionary<string, object>
			{
				{ "MediaItemId", mediaItemId },
				{ "DateAdded", DateTime.UtcNow },
				{ "MediaLocation", "http://127.0.0.1/media/" + mediaItemId.ToString("N") + ".mp3" },
				{ "MediaStatus", (long)MediaStatus.Uploaded },
				{ "Artist", "Server Artist" },
				{ "Title", "From The Server" },
				{ "Duration", TimeSpan.FromMinutes(3).Ticks },
				{ "MediaTypeId", mediaTypeId },
				{ "MediaLibraryReferenceId", 1L },
				{ "StorageBytes", 4096L }
			};
		}
	}
}
