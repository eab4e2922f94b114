using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using TagLib;
using TagLib.Asf;

using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Plugins
{
	/// <summary>
	/// A MEF export strategy for reading file tags.
	/// </summary>
	[Export(typeof(ITagReaderStrategy))]
	public sealed class DefaultTagReaderStrategy : ITagReaderStrategy
	{
		#region ITagReaderStrategy Members

		/// <summary>
		/// Kept in step with the masks list by hand; CanHandle checks only this array.
		/// </summary>
		private string[] extensions = new[] { ".mp3", ".wma", ".wav", ".aac", ".ogg", ".flac", ".m4a" };

		#region All supported file masks

		private static readonly ReadOnlyCollection<FileExtInfo> masks =
			new List<FileExtInfo>
			{
					new FileExtInfo(".mp3", "MP3/MPEG audio"),
					new FileExtInfo(".wma", "Windows Media audio"),
					new FileExtInfo(".wav", "WAVE audio"),
					new FileExtInfo(".aac", "AAC audio"),
					new FileExtInfo(".ogg", "Ogg Vorbis audio"),
					new FileExtInfo(".flac", "Free Lossless Audio Codec"),
					new FileExtInfo(".m4a", "MP4 audio")
			}
			.AsReadOnly();

		#endregion

		/// <summary>
		/// Gets a collection of the supported file extensions.
		/// </summary>
		/// <returns>A collection of file extension info.</returns>
		public IEnumerable<FileExtInfo> SupportedFileExtensions
		{
			get { return masks; }
		}

		/// <summary>
		/// Determines whether this instance can handle the specified location.
		/// </summary>
		/// <param name="mediaLocation">The media location.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can handle the specified location; otherwise, <c>false</c>.
		/// </returns>
		public bool CanHandle(MediaLocationInfo mediaLocation)
		{
			// Only file locations are handled; the && binds tighter, so this rejects null or
			// anything neither local nor network.
			if (mediaLocation == null || mediaLocation.IsLocalFile == false && mediaLocation.IsNetworkFile == false)
			{
				return false;
			}

			return extensions.Any(x => string.Equals(x, mediaLocation.FileMediaLocation.Extension, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Reads the tag for the specified media item.
		/// </summary>
		/// <param name="mediaLocation">The media location.</param>
		/// <param name="mediaItemInfo">The media item info.</param>
		/// <returns>True if the tag was read sucessfully; otherwise false.</returns>
		public bool Read(MediaLocationInfo mediaLocation, IMediaItemInfo mediaItemInfo)
		{
			// The pictures are discarded by this overload.
			IEnumerable<IPicture> pictures;

			return Read(mediaLocation, mediaItemInfo, out pictures);
		}

		/// <summary>
		/// Reads the tag for the specified media item.
		/// </summary>
		/// <param name="mediaLocation">The media location.</param>
		/// <param name="mediaItemInfo">The media item info.</param>
		/// <param name="pictures">The pictures.</param>
		/// <returns>True if the tag was read sucessfully; otherwise false.</returns>
		/// <exception cref="DorlaBex.MediaLoader.Contracts.Exceptions.DrmProtectedException"/>
		public bool Read(MediaLocationInfo mediaLocation, IMediaItemInfo mediaItemInfo, out IEnumerable<IPicture> pictures)
		{
			//Initialize the out parameters.
			pictures = new List<IPicture>();

			// Stays false only when the location cannot be handled; a handled but missing file
			// still returns true with nothing filled in.
			bool result = false;

			if (CanHandle(mediaLocation))
			{
				result = true;

				//Make sure the file exists.
				if (mediaLocation.FileMediaLocation.Exists)
				{
					// TagLib# may throw here for unsupported or corrupt content; that is not
					// caught.
					TagLib.File file = TagLib.File.Create(mediaLocation.FileMediaLocation.FullName);

					//Get the tag for Windows Media Audio (.WMA)
					TagLib.Asf.Tag tag = file.GetTag(TagTypes.Asf, false) as TagLib.Asf.Tag;
					// The ASF tag exists only for Windows Media files, so DRM and mood handling
					// applies only to those.
					if (tag != null)
					{
						//Get the IsDrmProtected property.
						if (IsDrmProtected(file))
						{
							// Set before throwing so the caller's item still records the
							// protection.
							mediaItemInfo.SetIsDrmProtected(true);

							throw new DrmProtectedException(string.Format(CultureInfo.CurrentCulture, "File {0} skipped because it is DRM protected", mediaLocation.FileMediaLocation.FullName));
						}
						else
						{
							mediaItemInfo.SetIsDrmProtected(false);
						}

						//Get the mood strings.
						mediaItemInfo.SetMoods(tag.GetDescriptorStrings("WM/Mood"));
					}

					//Read all the common properties from the tag.
					if (!string.IsNullOrEmpty(file.Tag.FirstPerformer)) { mediaItemInfo.Artist = file.Tag.FirstPerformer.Trim(); }
					// Each field is only overwritten when the tag holds non-empty text, so
					// existing values survive blank tags.
					if (!string.IsNullOrEmpty(file.Tag.Title)) { mediaItemInfo.Title = file.Tag.Title.Trim(); }
					if (!string.IsNullOrEmpty(file.Tag.Album)) { mediaItemInfo.Album = file.Tag.Album.Trim(); }
					if (!string.IsNullOrEmpty(file.Tag.Comment)) { mediaItemInfo.Comment = file.Tag.Comment.Trim(); }
					if (!string.IsNullOrEmpty(file.Tag.FirstComposer)) { mediaItemInfo.Composer = file.Tag.FirstComposer.Trim(); }
					if (!string.IsNullOrEmpty(file.Tag.Lyrics)) { mediaItemInfo.Lyrics = file.Tag.Lyrics.Trim(); }
					if (!string.IsNullOrEmpty(file.Tag.Copyright)) { mediaItemInfo.PLine = file.Tag.Copyright.Trim(); }

					//Read the pictures collecton.
					if (file.Tag.Pictures != null) { pictures = file.Tag.Pictures; }

					mediaItemInfo.Duration = file.Properties.Duration;
					// Track, Year and BPM are unsigned in TagLib#, so the casts keep 0 for unset
					// values.
					mediaItemInfo.TrackNumber = (int)file.Tag.Track;
					mediaItemInfo.Year = (int)file.Tag.Year;
					mediaItemInfo.BeatsPerMinute = (int)file.Tag.BeatsPerMinute;
					mediaItemInfo.SetGenres(file.Tag.Genres);
				}
			}

			return result;
		}

		/// <summary>
		/// Determines whether the specified file is Windows Media DRM Protected.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns>
		/// 	<c>true</c> if the specified file is Windows Media DRM protected; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsDrmProtected(TagLib.File file)
		{
			// Only ASF files expose DRM status; any other file type counts as unprotected.
			var asfFile = file as TagLib.Asf.File;
			return asfFile != null && asfFile.IsDrmProtected();
		}

		#endregion
	}
}
