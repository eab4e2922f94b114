using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The station's local database (made by the schema generator on the server stand-in and
	/// downloaded at load) through the unit of work and repositories as the core uses them.
	/// </summary>
	[Collection("Server")]
	public class LocalDatabaseTests
	{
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
	}
}
