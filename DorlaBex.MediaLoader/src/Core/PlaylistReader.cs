/*
 * Picks a reading strategy for a playlist location by asking each registered strategy, in the
 * order added, whether it can read it, and returns the first result that comes back without an
 * exception. AddPlaylistStrategies appends strategies and drops null entries, and
 * SupportedFileExtensions collects each strategy's non-null extension. Exceptions from reading a
 * playlist or from querying an extension are logged, not thrown, so one failing strategy does not
 * end the search.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using log4net;

namespace DorlaBex.MediaLoader.Core
{
	public sealed class PlaylistReader : IPlaylistReader
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// The order of this list is the order in which strategies are consulted; it holds no
		/// nulls, but a strategy added twice appears twice.
		/// </summary>
		private List<IPlaylistReaderStrategy> playlistStrategies = new List<IPlaylistReaderStrategy>();

		public PlaylistReader()
		{
		}

		#region Implementation of IPlaylistReader

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public IEnumerable<string> SupportedFileExtensions
		{
			get
			{
				List<string> extensions = new List<string>();
				// A strategy whose SupportedFileExtension throws is logged and skipped, and the
				// remaining strategies are still queried.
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
							@"PlaylistReader - unable to read SupportedFileExtension from Strategy. Strategy type: {0}",
							playlistStrategy),
							ex);
					}
				}

				return extensions;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public IEnumerable<MediaLocationInfo> ReadPlaylist(MediaLocationInfo playlistLocation)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(playlistLocation, @"playlistLocation");
			if (ex != null)
			{
				throw ex;
			}

			foreach (var playlistStrategy in playlistStrategies)
			{
				// CanRead is outside the try, so any exception it throws reaches the caller and is
				// not logged.
				if (playlistStrategy.CanRead(playlistLocation))
				{
					try
					{
						// Returns the strategy's result as it is, which may itself be null; if
						// ReadPlaylist throws, the loop moves on to the next strategy that can
						// read the location.
						return playlistStrategy.ReadPlaylist(playlistLocation);
					}
					catch (Exception exception)
					{
						logger.Error(@"Error reading playlist: " + playlistLocation, exception);
					}
				}
			}

			// Reached when no strategy can read the location or every strategy that could read it
			// threw; the caller gets null, not an exception.
			logger.Error(@"Problem reading playlist:" + playlistLocation);
			return null;
		}

		public void AddPlaylistStrategies(IEnumerable<IPlaylistReaderStrategy> strategies)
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
