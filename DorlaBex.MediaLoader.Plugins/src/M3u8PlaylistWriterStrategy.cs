using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Plugins
{
	/// <summary>
	/// A MEF export strategy for writing M3U8 playlists.
	/// </summary>
	[Export(typeof(IPlaylistWriterStrategy))]
	public sealed class M3u8PlaylistWriterStrategy : IPlaylistWriterStrategy
	{
		/// <summary>
		/// Also the extension this writer advertises to the host.
		/// </summary>
		private const string extension = ".m3u8";

		#region IPlaylistWriterStrategy Members

		/// <summary>
		/// Writes the playlist.
		/// </summary>
		/// <param name="playlistFile">The playlist file.</param>
		/// <param name="mediaItems">The media items.</param>
		public void WritePlaylist(FileInfo playlistFile, IEnumerable<IMediaItemReadOnly> mediaItems)
		{
			if (playlistFile == null) { throw new ArgumentNullException("playlistFile"); }
			if (mediaItems == null) { throw new ArgumentNullException("mediaItems"); }

			// Truncate empties an existing file so leftover bytes from a longer old playlist
			// cannot remain.
			var fileStream = playlistFile.Exists == true ? playlistFile.Open(FileMode.Truncate, FileAccess.Write) : playlistFile.Create();

			// The writer owns the stream and closes it; Encoding.UTF8 emits a byte order mark.
			using (StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8))
			{
				foreach (var item in mediaItems)
				{
					// Each entry is a "#Artist - Title" comment line followed by its location
					// line; null artist or title give empty text.
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "#{0} - {1}", item.Artist, item.Title));
					writer.WriteLine(item.MediaLocation);
				}
			}
		}

		/// <summary>
		/// Gets the supported file extension.
		/// </summary>
		/// <value>The supported file extension.</value>
		public string SupportedFileExtension
		{
			get { return extension; }
		}

		#endregion
	}
}
