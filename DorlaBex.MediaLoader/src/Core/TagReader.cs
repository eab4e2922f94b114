using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using log4net;

namespace DorlaBex.MediaLoader.Core
{
	/// <summary>
	/// Reads media file tags through the tag reader strategies loaded from the plugins folder.
	/// </summary>
	public sealed class TagReader : ITagReaderAdvanced
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		private readonly object locker = new object();
		private List<ITagReaderStrategy> tagReaderStrategies = new List<ITagReaderStrategy>();

		#region Implementation of ITagReader

		/// <summary>
		/// The extensions of all strategies, each extension once; a strategy that throws is logged
		/// and skipped.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public IEnumerable<FileExtInfo> SupportedFileExtensions
		{
			get
			{
				var extensions = new List<FileExtInfo>();
				foreach (var tagReaderStrategy in Strategies)
				{
					try
					{
						foreach (var extension in tagReaderStrategy.SupportedFileExtensions ?? Enumerable.Empty<FileExtInfo>())
						{
							if (extension != null && !extensions.Any(x => string.Equals(x.Ext, extension.Ext, StringComparison.OrdinalIgnoreCase)))
							{
								extensions.Add(extension);
							}
						}
					}
					catch (Exception ex)
					{
						logger.Error(string.Format(
							CultureInfo.InvariantCulture,
							@"TagReader - unable to read SupportedFileExtensions from Strategy. Strategy type: {0}",
							tagReaderStrategy),
							ex);
					}
				}

				return extensions;
			}
		}

		public void AddStrategies(IEnumerable<ITagReaderStrategy> strategies)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(strategies, @"strategies");
			if (ex != null)
			{
				throw ex;
			}

			// Null entries are dropped; strategies are tried in the order added.
			lock (locker)
			{
				tagReaderStrategies.AddRange(strategies.Where(x => x != null));
			}
		}

		#endregion

		/// <summary>
		/// Reads with the first strategy that can handle the location. A DRM protected file is
		/// passed on to the caller as DrmProtectedException; any other failure of a strategy is
		/// logged and the next strategy is tried.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public bool Read(MediaLocationInfo mediaLocation, IMediaItemInfo mediaItemInfo)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(mediaLocation, @"mediaLocation")
				?? ErrorGenerator.NullException(mediaItemInfo, @"mediaItemInfo");
			if (ex != null)
			{
				throw ex;
			}

			foreach (var tagReaderStrategy in Strategies)
			{
				if (tagReaderStrategy.CanHandle(mediaLocation))
				{
					try
					{
						if (tagReaderStrategy.Read(mediaLocation, mediaItemInfo))
						{
							return true;
						}
					}
					catch (DrmProtectedException)
					{
						throw;
					}
					catch (Exception exception)
					{
						logger.Error(@"Error reading tags: " + mediaLocation, exception);
					}
				}
			}

			return false;
		}

		private List<ITagReaderStrategy> Strategies
		{
			get
			{
				lock (locker)
				{
					return tagReaderStrategies.ToList();
				}
			}
		}
	}
}
