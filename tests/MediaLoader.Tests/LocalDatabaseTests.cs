using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.ClientStateModel;
using MediaLoader.Model;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The station's local database (made by the schema generator on the server stand-in and
	/// downloaded at load) through the unit of work and repositories as the core uses them, and
	/// the upload queue's own database.
	/// </summary>
	[Collection("Server")]
	public class LocalDatabaseTests
	{
		[Fact]
		public void MediaItemWithGenresAndAMoodIsSavedEditedReadBackAndDeleted()
		{
			using (var session = StationSession.Load(101))
			{
				var factory = session.Container.Resolve<UnitOfWorkFactory>();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var types = new[] { typeof(IMediaItem), typeof(IEnumerable<IGenre>), typeof(IEnumerable<IMood>) };
				var id = Guid.NewGuid();
				var genreIds = library.Genres.Take(2).Select(g => g.GenreId).ToList();

				using (var unit = factory.NewUnitOfWork(types))
				{
					var genres = unit.CreateRepository<Genre>().Retrieve(genreIds).Cast<IGenre>();
					var mood = unit.CreateRepository<Mood>().Read(library.Moods.First().MoodId);
					var mediaType = unit.CreateRepository<MediaType>().Read(library.MediaTypes.First().MediaTypeId);
					var info = new MediaItemInfo(Path.Combine(session.Folder.FullName, "night.mp3")) { Title = "Night Drive" };
					unit.CreateRepository<MediaItem>().SaveOrUpdate(new MediaItem(id, info, mediaType, genres, new IMood[] { mood }, null, null));
					unit.Commit();
				}

				using (var unit = factory.NewUnitOfWork(types))
				{
					var item = unit.CreateRepository<MediaItem>().Read(id);
					Assert.Equal("Night Drive", item.Title);
					Assert.Equal(genreIds.OrderBy(g => g), item.GenreSet.Items.Select(g => g.GenreId).OrderBy(g => g));
					Assert.Single(item.MoodSet.Items);
					item.Title = "Night Drive (edit)";
					item.GenreSet.Remove(item.GenreSet.Items.First());
					unit.Commit();
				}

				using (var unit = factory.NewUnitOfWork(types))
				{
					var repository = unit.CreateRepository<MediaItem>();
					var item = repository.Read(id);
					Assert.Equal("Night Drive (edit)", item.Title);
					Assert.Single(item.GenreSet.Items);
					repository.Delete(item);
					unit.Commit();
				}

				using (var unit = factory.NewUnitOfWork(types))
				{
					Assert.Null(unit.CreateRepository<MediaItem>().Read(id));
				}
			}
		}

		/// <summary>
		/// An edit whose row no longer fits the database (a media type that isn't there) is not
		/// written: the unit of work skips it, and the library's cache keeps the old values.
		/// </summary>
		[Fact]
		public void FailedEditLeavesTheDatabaseAndTheCacheAsTheyWere()
		{
			using (var session = StationSession.Load(101))
			{
				var factory = session.Container.Resolve<UnitOfWorkFactory>();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var id = Guid.NewGuid();
				using (var unit = factory.NewUnitOfWork(new[] { typeof(IMediaItem), typeof(IEnumerable<IGenre>), typeof(IEnumerable<IMood>) }))
				{
					var mediaType = unit.CreateRepository<MediaType>().Read(library.MediaTypes.First().MediaTypeId);
					var info = new MediaItemInfo(Path.Combine(session.Folder.FullName, "song.mp3")) { Title = "Kept" };
					unit.CreateRepository<MediaItem>().SaveOrUpdate(new MediaItem(id, info, mediaType, Enumerable.Empty<IGenre>(), Enumerable.Empty<IMood>(), null, null));
					unit.Commit();
				}

				StationSession.WaitUntil(() => library.RetrieveItem(id) != null, "the new item in the library");
				var editor = library.Edit(new[] { id });
				var edited = editor.MediaItems.Cast<MediaItem>().Single();
				edited.Title = "Lost";
				edited.MediaTypeBase = new MediaType(Guid.NewGuid(), "missing", "Missing", 1);
				editor.Save();

				Assert.Equal("Kept", library.RetrieveItem(id).Title);
				using (var unit = factory.NewUnitOfWork(new[] { typeof(IMediaItem) }))
				{
					Assert.Equal("Kept", unit.CreateRepository<MediaItem>().Read(id).Title);
				}
			}
		}

		[Fact]
		public void UploadQueueSurvivesAReopenOfItsDatabase()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
			var paths = new ApplicationPaths(Path.Combine(folder.FullName, "program.exe"), Path.Combine(folder.FullName, "log.log"), folder.FullName);
			var item = new UploadItem { MediaItemId = Guid.NewGuid(), FilePath = "song.mp3", UploadTryCount = 2 };

			new UploadQueueRepository(paths).Save(new[] { item });
			var reopened = new UploadQueueRepository(paths).ReadAll().Single();

			Assert.Equal(item.MediaItemId, reopened.MediaItemId);
			Assert.Equal("song.mp3", reopened.FilePath);
			Assert.Equal(2, reopened.UploadTryCount);
			Assert.True(File.Exists(Path.Combine(folder.FullName, "ClientState.sdf")));
			folder.Delete(true);
		}
	}
}
