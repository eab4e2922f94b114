/*
 * Exercises the category manager of a loaded station against a fixture library of three tagged MP3
 * tracks: browsing the tree's filters and groups, regrouping after an artist edit, building and
 * reordering playlists, custom filter folders, playlist export and import, and the rules for
 * names. xUnit makes one StationWithTracks for the class, so every test sees the same station and
 * whatever earlier tests left in it. The tests that alter tracks, folders or playlists, other than
 * the name test, put them back or delete them. Category writes are queued, so tests drain
 * IAsyncCommandManager before ReloadedCategories reads the database, and poll with
 * StationSession.WaitUntil for changes that arrive later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The library and playlist tabs' jobs beneath the tree's view models (their node view models
	/// name WPF types, so they can't be made under Mono): the category manager's tree, its
	/// playlists and custom filters, and export and import through the plug-ins.
	/// </summary>
	[Collection("Server")]
	public class CategoryJobsTests : IClassFixture<CategoryJobsTests.StationWithTracks>
	{
		private readonly StationWithTracks station;

		public CategoryJobsTests(StationWithTracks station)
		{
			this.station = station;
		}

		/// <summary>
		/// Resolved from the station's container on every access rather than held in a field.
		/// </summary>
		private ICategoryManager Manager
		{
			get { return this.station.Session.Container.Resolve<ICategoryManager>(); }
		}

		[Fact]
		public void BrowsingTheTreeListsEachNodesTracks()
		{
			// Sorted by id, as Ids sorts, so each node's tracks are compared without regard to
			// order.
			var all = this.station.Tracks.Select(x => x.MediaItemId).OrderBy(x => x).ToList();

			// The root nodes are compared in tree order; the station playlists' node carries the
			// number of the station the fixture loaded.
			Assert.Equal(new[] { "Shared Playlists", "Filters", "Grouped Filters", "Station Playlists (102)", "Custom Filters" }, this.Manager.CategoryTree.RootNodes.Select(x => x.Category.Name));
			Assert.Equal(all, Ids(this.Node<ICategoryTreeNodeWithMediaItems>("All Media").MediaItems));
			// For all three tracks to sit in "15 seconds or less" and none in "1 hour and longer",
			// every generated file must be that short.
			Assert.Equal(all, Ids(this.Node<ICategoryTreeNodeWithMediaItems>("1 day").MediaItems));
			Assert.Equal(all, Ids(this.Node<ICategoryTreeNodeWithMediaItems>("15 seconds or less").MediaItems));
			Assert.Empty(this.Node<ICategoryTreeNodeWithMediaItems>("1 hour and longer").MediaItems);
			Assert.Equal(all, Ids(this.Node<ICategoryTreeNodeWithMediaItems>("Music [MUS]").MediaItems));
			Assert.Empty(this.Node<ICategoryTreeNodeWithMediaItems>("Jingle [JIN]").MediaItems);

			var byArtist = this.Node<IGroupedFilterCategoryTreeNode<string>>("By Artist");
			// Group values are compared in the order GroupByValues gives them, while Titles sorts
			// each group's tracks ordinally, so the tracks' order within a group doesn't matter.
			Assert.Equal(new[] { string.Empty, "Beta Band", "Echo Crew" }, byArtist.GroupByValues);
			Assert.Equal(new[] { "7 Seas", "Alpha Song" }, Titles(byArtist.GetItemsForGroupByValue("Beta Band")));
			// The A-to-Z groups key on the first character: "Beta Band" falls under "B".
			Assert.Equal(new[] { "7 Seas", "Alpha Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<string>>("By Artist (A to Z)").GetItemsForGroupByValue("B")));
			var byTitleAZ = this.Node<IGroupedFilterCategoryTreeNode<string>>("By Title (A to Z)");
			// A title that starts with a digit, such as "7 Seas", is grouped under "0-9" rather
			// than under its own character.
			Assert.Equal(new[] { "7 Seas" }, Titles(byTitleAZ.GetItemsForGroupByValue("0-9")));
			Assert.Equal(new[] { "Delta Song" }, Titles(byTitleAZ.GetItemsForGroupByValue("D")));
			Assert.Equal(new[] { "Delta Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<string>>("By Album (A to Z)").GetItemsForGroupByValue("F")));
			Assert.Equal(new[] { "Alpha Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<string>>("By Title").GetItemsForGroupByValue("Alpha Song")));
			Assert.Equal(new[] { "7 Seas", "Alpha Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<string>>("By Album").GetItemsForGroupByValue("Gamma")));
			// The year and BPM groups are keyed by int, taken from the tags the fixture wrote:
			// 2001 for two tracks, 90 BPM for "Delta Song".
			Assert.Equal(new[] { "7 Seas", "Alpha Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<int>>("By Year").GetItemsForGroupByValue(2001)));
			Assert.Equal(new[] { "Delta Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<int>>("By BPM").GetItemsForGroupByValue(90)));
			var byGenre = this.Node<IGroupedFilterCategoryTreeNode<IGenreReadOnly>>("By Genre");
			Assert.Equal(new[] { "<none>", "Jazz", "Rock" }, byGenre.GroupByValues.Select(x => x.Name));
			Assert.Equal(new[] { "7 Seas", "Alpha Song" }, Titles(byGenre.GetItemsForGroupByValue(byGenre.GroupByValues.Single(x => x.Name == "Rock"))));
			var byMediaType = this.Node<IGroupedFilterCategoryTreeNode<IMediaTypeReadOnly>>("By Media Type");
			Assert.Equal(3, byMediaType.GetItemsForGroupByValue(byMediaType.GroupByValues.Single(x => x.TypeCode == "MUS")).Count());
			var byMood = this.Node<IGroupedFilterCategoryTreeNode<IMoodReadOnly>>("By Mood");
			Assert.Equal(3, byMood.GetItemsForGroupByValue(byMood.GroupByValues.First()).Count());

			// The station's example playlist is present in the tree but holds no tracks.
			var example = (IPlaylistCategory)this.Node<ICategoryTreeNode>("Example Playlist").Category;
			Assert.Equal(0, example.Count);
		}

		/// <summary>
		/// Moving a track to another artist's group (the grouped category's own edit, as a drop
		/// on a group does) writes the artist, and the groups follow the library's update.
		/// </summary>
		[Fact]
		public void AGroupedFilterRegroupsWhenATracksArtistChanges()
		{
			var byArtist = this.Node<IGroupedFilterCategoryTreeNode<string>>("By Artist");
			// Casting to the grouped category's edit interface reaches the Add call that writes
			// the group's value into the tracks.
			var category = (IGroupedFilterCategoryEdit<string>)byArtist.Category;
			var changes = 0;
			category.Changed += (sender, e) => changes++;
			var delta = this.station.Track("Delta Song");

			// "Delta Song" is the only "Echo Crew" track, so moving it to "Zulu" empties that
			// group, and the next assertion expects the group to be gone.
			category.Add("Zulu", new[] { delta });
			// The groups follow the library's update rather than the Add call itself, so the test
			// polls.
			StationSession.WaitUntil(() => byArtist.GroupByValues.Contains("Zulu"), "the new artist's group");
			Assert.DoesNotContain("Echo Crew", byArtist.GroupByValues);
			Assert.Equal(new[] { "Delta Song" }, Titles(byArtist.GetItemsForGroupByValue("Zulu")));
			Assert.Equal(new[] { "Delta Song" }, Titles(this.Node<IGroupedFilterCategoryTreeNode<string>>("By Artist (A to Z)").GetItemsForGroupByValue("Z")));
			Assert.True(changes > 0);

			// The original artist is written back so the other tests see the fixture's tags again.
			category.Add("Echo Crew", new[] { delta });
			StationSession.WaitUntil(() => !byArtist.GroupByValues.Contains("Zulu"), "the track back in its group");
		}

		/// <summary>
		/// The playlist tab's jobs as its commands call the core: a folder and a playlist made,
		/// tracks added at the bottom (the add-to-playlist dialog's call, whose own test is
		/// AddToPlaylistDialogTests), reordered, deduplicated, removed,
		/// queued and cleared, the playlist renamed and the folder deleted.
		/// </summary>
		[Fact]
		public void PlaylistsAreMadeFilledOrderedQueuedAndDeleted()
		{
			var container = this.station.Session.Container;
			var root = this.Node<IPlaylistCategoryFolderTreeNode>("Shared Playlists");
			// The folder is made under "Shared Playlists" so that deleting it at the end removes
			// the playlist along with it.
			var folder = root.CreateFolder("Mixes");
			var node = folder.CreatePlaylist("Evening");
			var playlist = (IPlaylistCategory)node.Category;
			Assert.Contains(folder, root.Children);
			Assert.Contains(node, folder.Children);

			playlist.AddToBottom(new[] { "Alpha Song", "Delta Song", "7 Seas" }.Select(this.station.Track).ToList());
			Assert.Equal(new[] { "Alpha Song", "Delta Song", "7 Seas" }, InOrder(playlist));

			// The title sort is ordinal: "7 Seas" comes before "Alpha Song" because a digit sorts
			// before a letter.
			playlist.SortBy(SortField.Title);
			Assert.Equal(new[] { "7 Seas", "Alpha Song", "Delta Song" }, InOrder(playlist));
			playlist.Reverse();
			Assert.Equal(new[] { "Delta Song", "Alpha Song", "7 Seas" }, InOrder(playlist));
			playlist.MoveToTop(Items(playlist, "7 Seas"));
			Assert.Equal(new[] { "7 Seas", "Delta Song", "Alpha Song" }, InOrder(playlist));
			playlist.MoveToBottom(Items(playlist, "7 Seas"));
			Assert.Equal(new[] { "Delta Song", "Alpha Song", "7 Seas" }, InOrder(playlist));
			// The moved items land right after the target item: from Delta, Alpha, 7 Seas, moving
			// 7 Seas onto Delta gives Delta, 7 Seas, Alpha.
			playlist.Move(Items(playlist, "7 Seas"), Items(playlist, "Delta Song").Single());
			Assert.Equal(new[] { "Delta Song", "7 Seas", "Alpha Song" }, InOrder(playlist));
			// The order is saved through the command queue, so the queue is drained before a
			// reload reads it back from the database.
			container.Resolve<IAsyncCommandManager>().WaitForQueue();
			Assert.Equal(InOrder(playlist), InOrder((IPlaylistCategory)this.station.ReloadedCategories().FindById(playlist.CategoryId)));

			playlist.Shuffle();
			// Shuffle's order isn't fixed, so only the set of titles is checked.
			Assert.Equal(new[] { "7 Seas", "Alpha Song", "Delta Song" }, InOrder(playlist).OrderBy(x => x, StringComparer.Ordinal));
			// A second "Alpha Song" is added, making four items, so that RemoveDuplicates has
			// something to drop.
			playlist.AddToBottom(new[] { this.station.Track("Alpha Song") });
			var first = playlist.RetrieveItems().First();
			// An empty list is passed and the count falls back from 4 to 3, while the item that
			// was on top keeps its place.
			playlist.RemoveDuplicates(Enumerable.Empty<IOrderedMediaItem>());
			Assert.Equal(3, playlist.Count);
			Assert.Equal(first.OrderedItemId, playlist.TopItem.OrderedItemId);
			playlist.Remove(new[] { first });
			Assert.Equal(2, playlist.Count);

			var queue = container.Resolve<IQueuePlaylist>();
			// The same items go to the top and then to the bottom of the queue, so its ends must
			// match the playlist's ends.
			queue.AddToTop(playlist.RetrieveItems().Select(x => x.Item));
			queue.AddToBottom(playlist.RetrieveItems().Select(x => x.Item));
			Assert.Equal(playlist.TopItem.Item.MediaItemId, queue.TopItem.Item.MediaItemId);
			Assert.Equal(playlist.BottomItem.Item.MediaItemId, queue.BottomItem.Item.MediaItemId);
			// The queue is cleared so it is left empty for the later tests.
			queue.Clear();
			playlist.Clear();
			Assert.Equal(0, playlist.Count);

			// The new name reaches the category later, so the test polls for it.
			node.Rename("Late Evening");
			StationSession.WaitUntil(() => playlist.Name == "Late Evening", "the new name");
			// The search by name ignores case, as the lowercase lookup shows.
			Assert.Same(playlist, this.Manager.FindByName("late evening"));
			container.Resolve<IAsyncCommandManager>().WaitForQueue();
			Assert.Equal(new[] { node }, folder.Children);
			// Deleting the folder also removes the playlist inside it, both from the manager and,
			// once the queue is drained, from the database.
			folder.Delete();
			Assert.DoesNotContain(folder, root.Children);
			Assert.Null(this.Manager.FindById(playlist.CategoryId));
			container.Resolve<IAsyncCommandManager>().WaitForQueue();
			Assert.Null(this.station.ReloadedCategories().FindById(playlist.CategoryId));
		}

		/// <summary>
		/// Custom filter folders under the station's "Custom Filters" folder: a folder and a filter
		/// made, the folder renamed, and after a restart still modifiable and deleted with its
		/// filter.
		/// </summary>
		[Fact]
		public void CustomFilterFoldersAreAddedRenamedAndDeleted()
		{
			var container = this.station.Session.Container;
			var root = (ICustomFilterCategoryFolderTreeNode)this.Manager.CategoryTree.RootNodes.Single(x => x.Category.Name == "Custom Filters");
			var folder = root.CreateFolder("Favourites");
			var filter = folder.CreateCustomFilter("Everything");
			// A newly made custom filter lists all three fixture tracks.
			Assert.Equal(3, ((ICategoryTreeNodeWithMediaItems)filter).MediaItems.Count());
			folder.Rename("Top Picks");
			StationSession.WaitUntil(() => folder.Category.Name == "Top Picks", "the new name");
			// The queue is drained so the new folder's name is in the database before the reload.
			container.Resolve<IAsyncCommandManager>().WaitForQueue();

			// A second manager built over the same database stands in for the program after a
			// restart.
			var restarted = this.station.ReloadedCategories();
			var reloaded = restarted.CategoryTree.TreeNodes.Single(x => x.Category.Name == "Top Picks");
			// The reloaded folder must still be modifiable, and its single child must be the
			// custom filter.
			Assert.IsAssignableFrom<ICustomFilterCategoryFolderTreeNodeModifiable>(reloaded);
			Assert.IsAssignableFrom<ICustomFilterCategory>(reloaded.Children.Single().Category);
			((ICategoryTreeNodeModifiable)reloaded).Delete();
			// The filter goes with its folder, in the reloaded manager and, after the queue
			// drains, in a fresh reload.
			Assert.Null(restarted.FindByName("Everything"));
			container.Resolve<IAsyncCommandManager>().WaitForQueue();
			Assert.DoesNotContain(this.station.ReloadedCategories().CategoryTree.TreeNodes, x => x.Category.Name == "Top Picks" || x.Category.Name == "Everything");
		}

		/// <summary>
		/// Export writes the playlist through the M3U8 writer plug-in; import reads a WSX playlist
		/// through its reader plug-in, adds the tracks new to the library, and puts them all in the
		/// playlist in the file's order.
		/// </summary>
		[Fact]
		public void PlaylistsAreExportedToM3u8AndImportedFromWsx()
		{
			var container = this.station.Session.Container;
			var library = container.Resolve<IMediaItemLibrary>();
			var root = this.Node<IPlaylistCategoryFolderTreeNode>("Shared Playlists");
			var playlist = (IPlaylistCategory)root.CreatePlaylist("Imported").Category;
			var folder = Directory.CreateDirectory(Path.Combine(this.station.Session.Folder.FullName, "import"));
			// Two new tagged files are written beside the WSX file, which names them by relative
			// path.
			MediaFiles.Mp3(Path.Combine(folder.FullName, "kilo.mp3"), "Kilo", "Lima", "Mike", 2010, 100, genres: new[] { "Pop" });
			MediaFiles.Mp3(Path.Combine(folder.FullName, "oscar.mp3"), "Oscar", "Papa", "Quebec", 2011, 110, genres: new[] { "Pop" });
			var wsx = Path.Combine(folder.FullName, "import.wsx");
			// "Delta Song" is named by its full media location, so import reuses that library item
			// instead of adding a new one.
			File.WriteAllText(wsx, "<?wsx version=\"1.0\"?><smil><media src=\"oscar.mp3\"/><media src=\"" + this.station.Track("Delta Song").MediaLocation + "\"/><media src=\"kilo.mp3\"/></smil>");

			playlist.InsertPlaylists(new[] { new MediaLocationInfo(wsx) }, playlist.BottomItem);

			// The playlist follows the file's order: Oscar, Delta Song, Kilo.
			Assert.Equal(new[] { "Oscar", "Delta Song", "Kilo" }, InOrder(playlist));
			// Five is the fixture's three tracks plus the two new files; "Delta Song" isn't added
			// a second time.
			Assert.Equal(5, library.RetrieveAll().Count());
			var m3u8 = new FileInfo(Path.Combine(folder.FullName, "export.m3u8"));
			container.Resolve<IPlaylistWriter>().WritePlaylist(m3u8, playlist.RetrieveItems().Select(x => x.Item));
			// The M3U8 writer puts out two lines per track: "#Artist - Title", then the track's
			// path.
			Assert.Equal(
				new[] { "#Papa - Oscar", Path.Combine(folder.FullName, "oscar.mp3"), "#Echo Crew - Delta Song", this.station.Track("Delta Song").MediaLocation, "#Lima - Kilo", Path.Combine(folder.FullName, "kilo.mp3") },
				File.ReadAllLines(m3u8.FullName));

			// The imported playlist is deleted, then only the items that are not fixture tracks
			// are removed from the library.
			root.Children.OfType<ICategoryTreeNodeModifiable>().Single(x => x.Category == playlist).Delete();
			library.Delete(playlist.RetrieveItems().Select(x => x.Item.MediaItemId).Where(x => !this.station.Tracks.Any(t => t.MediaItemId == x)).ToList());
			// Library deletes land later, so the test polls until the count is back to three.
			StationSession.WaitUntil(() => library.RetrieveAll().Count() == 3, "the imported tracks out of the library");
		}

		/// <summary>
		/// The names the category code refuses (it has no InvalidItemNameException of its own;
		/// that one is the schedule's): a blank name or another category's name, in any case; a new
		/// category with a taken name is numbered, and a name over 100 characters is cut.
		/// </summary>
		[Fact]
		public void CategoryNamesInUseOrBlankAreRefused()
		{
			var root = this.Node<IPlaylistCategoryFolderTreeNode>("Shared Playlists");
			var node = root.CreatePlaylist("Drive Time");

			// A name of whitespace only, and another category's name given in another case, are
			// both refused.
			Assert.False(node.CanRename("   "));
			Assert.False(node.CanRename("example playlist"));
			// The playlist's own name padded with spaces is allowed.
			Assert.True(node.CanRename(" Drive Time "));
			Assert.Throws<InvalidOperationException>(() => node.Rename("Example Playlist"));
			// Creating a playlist with a name already taken, in any case, keeps the name as given
			// and adds " (1)" to it.
			Assert.Equal("drive time (1)", root.CreatePlaylist("drive time").Category.Name);
			// A name of 150 characters is cut to its first 100.
			Assert.Equal(new string('x', 100), root.CreatePlaylist(new string('x', 150)).Category.Name);
		}

		/// <summary>
		/// The titles in the playlist's current order, which is how reordering is checked.
		/// </summary>
		private static List<string> InOrder(IPlaylistCategory playlist)
		{
			return playlist.Items.Select(x => x.Item.Title).ToList();
		}

		private static List<IOrderedMediaItem> Items(IPlaylistCategory playlist, string title)
		{
			return playlist.Items.Where(x => x.Item.Title == title).ToList();
		}

		/// <summary>
		/// The node is found by name across the whole tree with Single, so a name must be unique
		/// over all nodes; the type assertion fails clearly before the cast would.
		/// </summary>
		private T Node<T>(string name) where T : class, ICategoryTreeNode
		{
			var node = this.Manager.CategoryTree.TreeNodes.Single(x => x.Category.Name == name);
			Assert.IsAssignableFrom<T>(node);
			return (T)node;
		}

		private static List<Guid> Ids(IEnumerable<IMediaItemReadOnly> items)
		{
			return items.Select(x => x.MediaItemId).OrderBy(x => x).ToList();
		}

		/// <summary>
		/// The sort is ordinal, so "7 Seas" comes ahead of "Alpha Song".
		/// </summary>
		private static List<string> Titles(IEnumerable<IMediaItemReadOnly> items)
		{
			return items.Select(x => x.Title).OrderBy(x => x, StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// A loaded station whose library holds three tagged tracks, added as the library's add job
		/// adds them (the station without media on the server, so nothing else comes down).
		/// </summary>
		public sealed class StationWithTracks : IDisposable
		{
			public StationWithTracks()
			{
				this.Session = StationSession.Load(102);
				var folder = Directory.CreateDirectory(Path.Combine(this.Session.Folder.FullName, "music"));
				// Two tracks share artist, album, year, BPM and genre, and one differs in each;
				// the grouped-filter assertions rely on exactly this split.
				var files = new[]
				{
					MediaFiles.Mp3(Path.Combine(folder.FullName, "alpha.mp3"), "Alpha Song", "Beta Band", "Gamma", 2001, 120, genres: new[] { "Rock" }),
					MediaFiles.Mp3(Path.Combine(folder.FullName, "delta.mp3"), "Delta Song", "Echo Crew", "Foxtrot", 1999, 90, genres: new[] { "Jazz" }),
					MediaFiles.Mp3(Path.Combine(folder.FullName, "seas.mp3"), "7 Seas", "Beta Band", "Gamma", 2001, 120, genres: new[] { "Rock" }),
				};
				var library = (IMediaItemLibraryAdvanced)this.Session.Container.Resolve<IMediaItemLibrary>();
				this.Tracks = library.AddMediaLocationsAsync(files.Select(x => new MediaLocationInfo(x))).Items.ToList();
				// Exactly three tracks must be added, because the tests count and group against
				// these three.
				Assert.Equal(3, this.Tracks.Count);
			}

			internal StationSession Session { get; private set; }

			public List<IMediaItemReadOnly> Tracks { get; private set; }

			/// <summary>The categories as the next start loads them from the station's database.</summary>
			public ICategoryManager ReloadedCategories()
			{
				// The manager is built from the same container's services and station, so it reads
				// the categories fresh from the database; callers drain the command queue first so
				// queued writes are included.
				var container = this.Session.Container;
				return new DorlaBex.MediaLoader.Core.Categories.CategoryManager(
					container.Resolve<IMediaItemLibrary>(),
					container.Resolve<IAsyncCommandManager>(),
					container.Resolve<DorlaBex.MediaLoader.Core.Persistence.MessagePublisher>(),
					container.Resolve<NHibernate.ISessionFactory>(),
					container.Resolve<ISyncRequest>(),
					this.Session.Station);
			}

			public IMediaItemReadOnly Track(string title)
			{
				// Each fixture title is unique, so Single finds exactly one track.
				return this.Tracks.Single(x => x.Title == title);
			}

			public void Dispose()
			{
				this.Session.Dispose();
			}
		}
	}
}
