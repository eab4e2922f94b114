/*
 * Runs the WSX playlist reader and the M3U8 playlist writer against files in a temporary folder
 * made for each test. The reader tests write a playlist and compare the full paths it yields. The
 * writer test passes in-memory stub items and compares the lines written.
 */
using System;
using DorlaBex.MediaLoader.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Plugins;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so every test gets its
	/// own folder, deleted with everything in it when the test ends.
	/// </summary>
	public sealed class PluginTests : IDisposable
	{
		/// <summary>
		/// A GUID in N format (32 hex digits, no dashes) keeps the folder names of different
		/// instances apart.
		/// </summary>
		private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N")));

		public void Dispose()
		{
			folder.Delete(true);
		}

		[Fact]
		public void WsxPlaylistListsRelativeEntriesBesideThePlaylistAndAbsoluteOnesAsGiven()
		{
			// Lies outside the test folder, so it shows that an absolute entry isn't rebased onto
			// the playlist's directory.
			var absolute = Path.Combine(Path.GetTempPath(), "elsewhere", "b.mp3");
			var playlist = Path.Combine(folder.FullName, "list.wsx");
			File.WriteAllText(playlist, "<?wsx version=\"1.0\"?><smil><media src=\"a.mp3\"/><media src=\"" + absolute + "\"/></smil>");

			var locations = new WsxPlaylistReaderStrategy().ReadPlaylist(new MediaLocationInfo(playlist)).Select(x => x.FileMediaLocation.FullName).ToArray();

			// a.mp3 is resolved against the folder holding list.wsx, the absolute path comes back
			// unchanged, and the entries keep the file's order.
			Assert.Equal(new[] { Path.Combine(folder.FullName, "a.mp3"), absolute }, locations);
		}

		[Fact]
		public void MissingWsxPlaylistYieldsNothing()
		{
			// A playlist file that doesn't exist gives an empty sequence, not an exception.
			Assert.Empty(new WsxPlaylistReaderStrategy().ReadPlaylist(new MediaLocationInfo(Path.Combine(folder.FullName, "missing.wsx"))));
		}

		[Fact]
		public void M3u8PlaylistListsTheItemsInOrder()
		{
			var playlist = new FileInfo(Path.Combine(folder.FullName, "out.m3u8"));
			var items = new[] { Item("One", "Band A", "/music/one.mp3"), Item("Two", "Band B", "/music/two.mp3") };

			new M3u8PlaylistWriterStrategy().WritePlaylist(playlist, items);

			// Each item becomes a comment line of artist, dash and title, followed by its
			// location; no header line precedes them.
			Assert.Equal(new[] { "#Band A - One", "/music/one.mp3", "#Band B - Two", "/music/two.mp3" }, File.ReadAllLines(playlist.FullName));
		}

		private static IMediaItemReadOnly Item(string title, string artist, string location)
		{
			return new TestMediaItem { Title = title, Artist = artist, MediaLocation = location };
		}

		/// <summary>
		/// Stub that only carries values; the writer test sets Title, Artist and MediaLocation and
		/// leaves every other property at its default.
		/// </summary>
		private sealed class TestMediaItem : IMediaItemReadOnly
		{
			public Guid MediaItemId { get; set; }
			public string MediaLocation { get; set; }
			public DateTime DateAdded { get; set; }
			public string Title { get; set; }
			public IMediaTypeReadOnly MediaType { get; set; }
			public IEnumerable<IGenreReadOnly> Genres { get; set; }
			public IEnumerable<IMoodReadOnly> Moods { get; set; }
			public MediaStatus MediaStatus { get; set; }
			public string Artist { get; set; }
			public string Album { get; set; }
			public int? Year { get; set; }
			public string Comment { get; set; }
			public int? TrackNumber { get; set; }
			public TimeSpan? Duration { get; set; }
			public int? BeatsPerMinute { get; set; }
			public string Lyrics { get; set; }
			public string PLine { get; set; }
			public string Composer { get; set; }
			public Uri Website { get; set; }
			public Uri BuyLink { get; set; }
			public string Label { get; set; }
			public string InternationalStandardRecordingCode { get; set; }
			public string Catalog { get; set; }
			public string UniversalProductCode { get; set; }
			public long StorageBytes { get; set; }
		}
	}
}
