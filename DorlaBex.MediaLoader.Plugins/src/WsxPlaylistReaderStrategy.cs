using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Plugins
{
	/// <summary>
	/// A MEF export strategy for reading WSX playlists.
	/// </summary>
	[Export(typeof(IPlaylistReaderStrategy))]
	public sealed class WsxPlaylistReaderStrategy : IPlaylistReaderStrategy
	{
		/// <summary>
		/// Compared case-insensitively in CanRead, so ".WSX" also matches; also returned as the
		/// supported extension.
		/// </summary>
		private const string extension = ".wsx";

		#region IPlaylistReaderStrategy Members

		/// <summary>
		/// Reads a playlist.
		/// </summary>
		/// <param name="playlistLocation">The playlist location.</param>
		/// <returns>An enumerable collection of <code>MediaLocationInfo</code>.</returns>
		public IEnumerable<MediaLocationInfo> ReadPlaylist(MediaLocationInfo playlistLocation)
		{
			// Checked eagerly here but, since this is an iterator, the exception only surfaces on
			// the first MoveNext.
			if (playlistLocation == null) { throw new ArgumentNullException("playlistLocation"); }

			//Make sure a strategy can sucessfully read the playlist.
			if (this.CanRead(playlistLocation))
			{
				// CanRead has already passed, so this is a local or network file with a ".wsx"
				// extension.
				var fileInfo = playlistLocation.FileMediaLocation;
					
				//Make sure the playlist file exists.
				if (fileInfo.Exists)
				{
					var directoryName = fileInfo.DirectoryName;

					var document = new XmlDocument();
					// No resolver means external DTDs and entities are not fetched while loading.
					document.XmlResolver = null;

					//Open the file.
					using (var textReader = fileInfo.OpenText())
					{
						var xml = textReader.ReadToEnd();
							
						document.LoadXml(xml);

						textReader.Close();
					}

					// Matches the src attribute of media elements that are grandchildren of the
					// document element.
					var mediaNodes = document.SelectNodes("*/media/@src");
						
					foreach (XmlNode node in mediaNodes)
					{
						var path = node.Value;

						// A volume separator (':' on Windows) is taken as an absolute path, so
						// "C:\a.mp3" is used as is while "music\a.mp3" is combined with the
						// playlist's folder. UNC paths have no colon and are combined too.
						if (System.Linq.Enumerable.Contains<char>(path, Path.VolumeSeparatorChar))
						{
							//Absolute path.
							yield return new MediaLocationInfo(path);
						}
						else
						{
							//Relative path.
							yield return new MediaLocationInfo(Path.Combine(directoryName, path));
						}
					}
				}
			}
			// Unreadable or missing playlists yield an empty sequence rather than throwing.
			yield break;
		}

		/// <summary>
		/// Determines if a playlist reader strategy can read the playlist.
		/// </summary>
		/// <param name="playlistLocation">The playlist location.</param>
		/// <returns>True if the playlist can be read, false if not.</returns>
		public bool CanRead(MediaLocationInfo playlistLocation)
		{
			if (playlistLocation != null)
			{
				//Can only read WSX playlist files which are on the local file system.
				if (playlistLocation.IsLocalFile || playlistLocation.IsNetworkFile)
				{
					return String.Equals(playlistLocation.FileMediaLocation.Extension, extension, StringComparison.OrdinalIgnoreCase);
				}
			}

			return false;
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
