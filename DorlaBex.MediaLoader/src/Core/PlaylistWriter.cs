/*
 * Writes media items to a playlist file through the first registered strategy whose supported
 * extension matches the file's extension, ignoring case. Strategies are tried in the order added,
 * and null entries are dropped when they are registered. SupportedFileExtensions lists each
 * strategy's non-null extension. Failures are logged, not thrown, so the caller gets no signal
 * when nothing was written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using log4net;

namespace DorlaBex.MediaLoader.Core
{
	public class PlaylistWriter : IPlaylistWriter
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		private List<IPlaylistWriterStrategy> playlistStrategies = new List<IPlaylistWriterStrategy>();

		public PlaylistWriter()
		{
		}

		#region Implementation of IPlaylistWriter

		[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes", Justification = @"All exceptions at this stage should be logged and not rethrown.")]
		public IEnumerable<string> SupportedFileExtensions
		{
			get
			{
				List<string> extensions = new List<string>();
				foreach (var playlistStrategy in playlistStrategies)
				{
					try
					{
						string extension = playlistStrategy.SupportedFileExtension;
						if (extension != null)
						{
							extensions.Add(extension);
						}
					}
					catch (Exception ex)
					{
						logger.Error(string.Format(
							CultureInfo.InvariantCulture,
							@"PlaylistWriter - unable to read SupportedFileExtension from Strategy. Strategy type: {0}",
							playlistStrategy),
							ex);
					}
				}

				return extensions;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public void WritePlaylist(FileInfo playlistFile, IEnumerable<IMediaItemReadOnly> mediaItems)
		{
			// playlistFile is checked first, so when both arguments are null the exception names
			// playlistFile.
			ArgumentNullException ex = ErrorGenerator.NullException(playlistFile, @"playlistFile") ??
									   ErrorGenerator.NullException(mediaItems, @"mediaItems");
			if (ex != null)
			{
				throw ex;
			}

			foreach (var playlistStrategy in playlistStrategies)
			{
				try
				{
					// FileInfo.Extension includes the leading dot, so a strategy must report its
					// extension in the same form: ".m3u" matches "list.M3U", but "m3u" does not.
					if (string.Equals(playlistStrategy.SupportedFileExtension, playlistFile.Extension,
									  StringComparison.OrdinalIgnoreCase))
					{
						playlistStrategy.WritePlaylist(playlistFile, mediaItems);
						// Stops at the first matching strategy that writes without throwing; a
						// matching strategy that throws is logged, and the next match, if any, is
						// tried.
						return;
					}
				}
				catch (Exception exception)
				{
					logger.Error(@"Error writing playlist: " + playlistFile.FullName, exception);
				}
			}

			// Reached when no extension matched or every matching strategy threw; the method still
			// returns normally.
			logger.Error(@"Problem writing playlist to " + playlistFile.FullName);
		}

		public void AddPlaylistStrategies(IEnumerable<IPlaylistWriterStrategy> strategies)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(strategies, @"strategies");
			if (ex != null)
			{
				throw ex;
			}

			playlistStrategies.AddRange(strategies.Where(x => x != null));
		}

		#endregion
	}
}
