using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>One loaded station shared by the library jobs; each case works on files of its own.</summary>
	public sealed class LibraryFixture : IDisposable
	{
		public LibraryFixture()
		{
			this.Session = StationSession.Load(101);
			this.Library = this.Session.Container.Resolve<IMediaItemLibrary>();
			this.AllMedia = (ICategoryWithMediaItemsEdit)this.Session.Container.Resolve<ICategoryManager>().FindByName("All Media");
		}

		internal StationSession Session { get; private set; }

		internal IMediaItemLibrary Library { get; private set; }

		internal ICategoryWithMediaItemsEdit AllMedia { get; private set; }

		internal string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(this.Session.Folder.FullName, "media", Guid.NewGuid().ToString("N"))).FullName;
		}

		/// <summary>Adds tagged files as the add-files command does and waits for them.</summary>
		internal List<IMediaItemReadOnly> AddTracks(params string[] titles)
		{
			var folder = this.NewFolder();
			var files = titles.Select(x => MediaFiles.Mp3(Path.Combine(folder, x + ".mp3"), x, "Artist of " + x, "Album of " + x)).ToList();
			this.AllMedia.AsyncAdd(files.Select(x => new MediaLocationInfo(x)).ToList());
			return files.Select(this.WaitForItem).ToList();
		}

		internal IMediaItemReadOnly WaitForItem(string location)
		{
			StationSession.WaitUntil(() => this.Library.RetrieveAll().Any(x => x.MediaLocation == location), location + " in the library");
			return this.Library.RetrieveAll().Single(x => x.MediaLocation == location);
		}

		public void Dispose()
		{
			this.Session.Dispose();
		}
	}

	[Collection("Server")]
	public class LibraryTests : IClassFixture<LibraryFixture>
	{
		private readonly LibraryFixture fixture;

		public LibraryTests(LibraryFixture fixture)
		{
			this.fixture = fixture;
		}

		private IMediaItemLibrary Library
		{
			get { return this.fixture.Library; }
		}

		/// <summary>
		/// The add commands' work from the category on (their dialogs are WPF): a folder without
		/// and with its subfolders, a playlist file and single files, read through the tag-reader
		/// plug-in and stored once each.
		/// </summary>
		[Fact]
		public void AddingAFolderAPlaylistAndFilesStoresTheirTags()
		{
			var folder = this.fixture.NewFolder();
			var top = MediaFiles.Mp3(Path.Combine(folder, "top.mp3"), "Night Drive", "The Examples", "Roads", 2011, 120, genres: new[] { "Synthwave" });
			var nested = MediaFiles.Mp3(Path.Combine(folder, "sub", "nested.mp3"), "Deep Water");
			var listed = MediaFiles.Mp3(Path.Combine(folder, "listed", "listed.mp3"), "From A List");
			var playlist = Path.Combine(folder, "list.wsx");
			File.WriteAllText(playlist, "<?wsx version=\"1.0\"?><smil><media src=\"listed/listed.mp3\"/></smil>");
			var single = MediaFiles.Mp3(Path.Combine(folder, "single", "single.mp3"), "Single File");

			this.fixture.AllMedia.AsyncAdd(new[] { new DirectoryInfo(folder) }, false);
			var item = this.fixture.WaitForItem(top);
			this.fixture.AllMedia.AsyncAdd(new[] { new DirectoryInfo(folder) }, true);
			this.fixture.WaitForItem(nested);
			this.fixture.AllMedia.AsyncAddPlaylists(new[] { new MediaLocationInfo(playlist) });
			this.fixture.WaitForItem(listed);
			this.fixture.AllMedia.AsyncAdd(new[] { new MediaLocationInfo(single) });
			this.fixture.WaitForItem(single);

			Assert.Equal("Night Drive", item.Title);
			Assert.Equal("The Examples", item.Artist);
			Assert.Equal("Roads", item.Album);
			Assert.Equal(2011, item.Year);
			Assert.Equal(120, item.BeatsPerMinute);
			Assert.True(item.Duration > TimeSpan.Zero);
			Assert.Equal(new[] { "Synthwave" }, item.Genres.Select(x => x.Name));
			Assert.Equal("MUS", item.MediaType.TypeCode);
			Assert.Single(this.Library.RetrieveAll(), x => x.MediaLocation == top);
			Assert.DoesNotContain(this.Library.RetrieveAll(), x => x.MediaLocation == playlist);
		}

		/// <summary>
		/// A file no tag reader takes and a DRM-protected file are left out; a missing file that
		/// the reader handles is stored without tags.
		/// </summary>
		[Fact]
		public void AddingSkipsUnreadableAndProtectedFiles()
		{
			var folder = this.fixture.NewFolder();
			var text = Path.Combine(folder, "notes.txt");
			File.WriteAllText(text, "not audio");
			var protectedFile = MediaFiles.DrmProtectedWma(Path.Combine(folder, "protected.wma"));
			var missing = Path.Combine(folder, "missing.mp3");
			var last = MediaFiles.Mp3(Path.Combine(folder, "last.mp3"), "Last");

			this.fixture.AllMedia.AsyncAdd(new[] { text, protectedFile, missing, last }.Select(x => new MediaLocationInfo(x)).ToList());
			this.fixture.WaitForItem(last);

			var tagReader = (ITagReaderAdvanced)this.fixture.Session.Container.Resolve<ITagReader>();
			Assert.Throws<DrmProtectedException>(() => tagReader.Read(new MediaLocationInfo(protectedFile), new DorlaBex.MediaLoader.Core.MediaItemInfo(protectedFile)));
			var locations = this.Library.RetrieveAll().Select(x => x.MediaLocation).ToList();
			Assert.DoesNotContain(text, locations);
			Assert.DoesNotContain(protectedFile, locations);
			Assert.Contains(missing, locations);
		}
	
		/// <summary>
		/// The search screen's view model can't be loaded under Mono (its results view is WPF's),
		/// so the search runs as its Update does: the typed term split into word groups, each group
		/// matched on the picked fields (title, artist, album by default) through the library.
		/// </summary>
		[Fact]
		public void SearchingFindsTracksByTheTypedWordsOnThePickedFields()
		{
			var tracks = this.fixture.AddTracks("Velvet Zeta", "Umbrella Zeta", "Velvet Omega");
			Func<string, bool, Guid[]> search = (term, fileName) =>
			{
				var words = SearchWordCollection.GetSearchWords(term);
				return this.Library.Search(items => items.Where(x => words.Matches(x, true, true, true, fileName)))
					.Select(x => x.MediaItemId).OrderBy(x => tracks.FindIndex(t => t.MediaItemId == x)).ToArray();
			};
			Func<int[], Guid[]> ids = indexes => indexes.Select(i => tracks[i].MediaItemId).ToArray();

			Assert.Equal(ids(new[] { 0, 1 }), search("zeta", false));
			Assert.Equal(ids(new[] { 0 }), search("VELVET zeta", false));
			Assert.Equal(ids(new[] { 1, 2 }), search("umbrella | omega", false));
			Assert.Equal(ids(new[] { 2 }), search("\"artist of velvet omega\"", false));
			Assert.Empty(search("\"zeta velvet\"", false));
			Assert.Empty(search("zeta.mp3", false));
			Assert.Equal(ids(new[] { 0, 1 }), search("zeta.mp3", true));
			Assert.Empty(SearchWordCollection.GetSearchWords("  "));
		}

		/// <summary>
		/// The track editor as the edit commands open it: title, artist, album, BPM, media type
		/// and priority of two tracks, moving between them, saved to the library.
		/// </summary>
		[Fact]
		public void EditingTracksSavesThemToTheLibrary()
		{
			var tracks = this.fixture.AddTracks("Edit One", "Edit Two");
			var editor = new ItemInfoEditorViewModel();
			ViewModelContainer.Resolve<Messenger>().Send(new ItemInfoEditMessage(tracks));

			var first = editor.SelectedItem;
			first.Title = "Edited One";
			first.Artist = "Edited Artist";
			first.Album = "Edited Album";
			first.BeatsPerMinute = 98;
			first.Weight = 80;
			first.MediaType = editor.MediaTypes.Single(x => x.TypeCode == "JIN");
			editor.NextItemCommand.Execute(null);
			editor.SelectedItem.Title = "Edited Two";
			editor.PreviousItemCommand.Execute(null);
			Assert.Same(first, editor.SelectedItem);
			editor.SaveCommand.Execute(null);

			StationSession.WaitUntil(() => this.Library.RetrieveItem(tracks[1].MediaItemId).Title == "Edited Two", "the saved edit");
			var saved = this.Library.RetrieveItem(tracks[0].MediaItemId);
			Assert.Equal("Edited One", saved.Title);
			Assert.Equal("Edited Artist", saved.Artist);
			Assert.Equal("Edited Album", saved.Album);
			Assert.Equal(98, saved.BeatsPerMinute);
			Assert.Equal("JIN", saved.MediaType.TypeCode);
			Assert.Equal(80, this.Library.Edit(new[] { saved.MediaItemId }).MediaItems.Single().Weight);
			Assert.False(editor.IsVisible);
			editor.Cleanup();
		}

		/// <summary>
		/// Cancel drops the session's changes; a priority of zero is refused by the track and
		/// leaves it as it was.
		/// </summary>
		[Fact]
		public void CancelledEditsAndRefusedValuesLeaveTheTrack()
		{
			var track = this.fixture.AddTracks("Kept Title").Single();
			var editor = new ItemInfoEditorViewModel();
			var messenger = ViewModelContainer.Resolve<Messenger>();
			messenger.Send(new ItemInfoEditMessage(track));
			editor.SelectedItem.Title = "Thrown Away";
			Assert.IsType<InvalidOperationException>(Record.Exception(() => messenger.Send(new ItemInfoEditMessage(track))).GetBaseException());
			editor.CancelCommand.Execute(null);

			messenger.Send(new ItemInfoEditMessage(track));
			Assert.Equal("Kept Title", editor.SelectedItem.Title);
			Assert.Throws<ArgumentException>(() => editor.SelectedItem.Weight = 0);
			editor.SaveCommand.Execute(null);

			Assert.Equal(60, this.Library.Edit(new[] { track.MediaItemId }).MediaItems.Single().Weight);
			Assert.Equal("Kept Title", this.Library.RetrieveItem(track.MediaItemId).Title);
			editor.Cleanup();
		}

		/// <summary>
		/// The genre and mood editors of the track editor: a genre added, one renamed and one
		/// taken off, a mood added, accepted and saved with the track.
		/// </summary>
		[Fact]
		public void EditingGenresAndMoodsSavesThemWithTheTrack()
		{
			var folder = this.fixture.NewFolder();
			var file = MediaFiles.Mp3(Path.Combine(folder, "genres.mp3"), "Genre Track", genres: new[] { "Old Genre", "Dropped Genre" });
			this.fixture.AllMedia.AsyncAdd(new[] { new MediaLocationInfo(file) });
			var track = this.fixture.WaitForItem(file);
			var editor = new ItemInfoEditorViewModel();
			ViewModelContainer.Resolve<Messenger>().Send(new ItemInfoEditMessage(track));
			var item = editor.SelectedItem;

			var added = editor.MediaItemEditor.GenreManager.AddOrRetrieve("Added Genre");
			using (var genres = new GenresEditorViewModel(item, editor.MediaItemEditor.GenreManager))
			{
				genres.CurrentState.Single(x => x.Name == "Old Genre").Genre.Name = "Renamed Genre";
				genres.DeleteCommand.Execute(genres.CurrentState.Single(x => x.Name == "Dropped Genre"));
				genres.AddCommand.Execute(null);
				genres.CurrentState.Last().Genre = added;
				genres.OkCommand.Execute(null);
			}

			using (var moods = new MoodsEditorViewModel(item, editor.MediaItemEditor.MoodManager))
			{
				moods.AddCommand.Execute(null);
				moods.CurrentState.Last().Mood = moods.AvailableMoods.Single(x => x.Name == "Upbeat");
				moods.OkCommand.Execute(null);
			}

			editor.SaveCommand.Execute(null);
			editor.Cleanup();

			StationSession.WaitUntil(() => this.Library.RetrieveItem(track.MediaItemId).Moods.Any(), "the saved moods");
			var saved = this.Library.RetrieveItem(track.MediaItemId);
			Assert.Equal(new[] { "Added Genre", "Renamed Genre" }, saved.Genres.Select(x => x.Name).OrderBy(x => x));
			Assert.Equal(new[] { "Upbeat" }, saved.Moods.Select(x => x.Name));
			Assert.Contains(this.Library.Genres, x => x.Name == "Renamed Genre");
			Assert.DoesNotContain(this.Library.Genres, x => x.Name == "Old Genre");
		}

		/// <summary>
		/// Removing tracks deletes them from the library and its database, from the playlists
		/// that hold them, and takes them off the upload queue.
		/// </summary>
		[Fact]
		public void RemovingTracksDeletesThemAndTheirUploads()
		{
			var uploads = this.fixture.Session.Container.Resolve<IUploadQueueRepository>();
			this.fixture.Session.Container.Resolve<IFileUploader>().PauseUploading();
			var tracks = this.fixture.AddTracks("Remove One", "Remove Two", "Keep Three");
			var removed = tracks.Take(2).Select(x => x.MediaItemId).ToList();
			StationSession.WaitUntil(() => uploads.ReadAll().Count(x => removed.Contains(x.MediaItemId)) == 2, "the new tracks on the upload queue");
			var playlist = (IPlaylistCategory)this.fixture.Session.Container.Resolve<ICategoryManager>().FindByName("Example Playlist");
			playlist.Insert(tracks, null);
			StationSession.WaitUntil(() => playlist.Items.Count(x => tracks.Contains(x.Item)) == 3, "the tracks in the playlist");

			this.Library.Delete(removed);

			StationSession.WaitUntil(() => !uploads.ReadAll().Any(x => removed.Contains(x.MediaItemId)), "the uploads of the removed tracks to go");
			Assert.Null(this.Library.RetrieveItem(removed[0]));
			Assert.Null(this.Library.RetrieveItem(removed[1]));
			Assert.Equal("Keep Three", this.Library.RetrieveItem(tracks[2].MediaItemId).Title);
			StationSession.WaitUntil(() => playlist.Items.Count(x => tracks.Contains(x.Item)) == 1, "the playlist without the removed tracks");
			Assert.DoesNotContain(this.Library.Edit(removed).MediaItems, x => x != null);
		}
	}
}
