/*
 * Holds a media item's row data plus extra metadata exposed through IMediaItemInfo: genres, moods,
 * media type code and name, a DRM flag and storage size. New instances start as Music with code
 * MUS, zero storage bytes, empty genre and mood lists and the DRM flag false. The setter methods
 * validate or normalise their input before replacing these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using System.Text.RegularExpressions;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Implements the IMediaItemInfo interface
    /// </summary>
    internal sealed class MediaItemInfo : global::MediaLoader.Model.MediaItemRow, IMediaItemInfo
    {
        #region Fields
        /// <summary>
        /// Backing variable for the Genres property
        /// </summary>
        private IEnumerable<string> _genres;

        /// <summary>
        /// Backing variable for the Moods property
        /// </summary>
        private IEnumerable<string> _moods;

        private string _mediaTypeCode;

        private string _mediaTypeName;

        private bool _isDrmProtected;
        #endregion

        #region Constructors
        /// <summary>
        /// The string constructor runs first and sets the defaults. StorageBytes is then
        /// overwritten with the file's length, but only when a file location exists on disk;
        /// otherwise it stays zero.
        /// </summary>
        public MediaItemInfo(MediaLocationInfo mediaItemLocationInfo) : this(mediaItemLocationInfo.RawMediaLocation)
        {
            if (mediaItemLocationInfo.FileMediaLocation != null && mediaItemLocationInfo.FileMediaLocation.Exists)
            {
                this.StorageBytes = mediaItemLocationInfo.FileMediaLocation.Length;
            }
        }

        public MediaItemInfo(string mediaLocation) : base(mediaLocation)
        {
            // Both fields start on one shared empty list. The set methods replace a field rather
            // than adding to it, so the two never share a list after a set.
            _genres = _moods = new List<string>();
            StorageBytes = 0;
            _mediaTypeCode = "MUS";
            _mediaTypeName = "Music";
        }
        #endregion

        #region Public Interface
        public IEnumerable<string> Genres
        {
            get { return _genres; }
        }

        /// <summary>
        /// Gets the list of moods.
        /// </summary>
        public IEnumerable<string> Moods
        {
            get { return _moods; }
        }

        public string MediaTypeCode
        {
            get { return _mediaTypeCode; }
        }

        public string MediaTypeName
        {
            get { return _mediaTypeName; }
        }

        public bool IsDrmProtected
        {
            get { return _isDrmProtected; }
        }

        /// <summary>
        /// Sets the list of genres
        /// </summary>
        /// <param name="genres"></param>
        public void SetGenres(IEnumerable<string> genres)
        {
            var exceptionToThrow = ErrorGenerator.NullException(genres, "genres");
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }
            // Each whitespace character becomes one space, then the ends are trimmed and empty
            // results are dropped. For example, a value of space, Rock, tab, Pop, space becomes
            // Rock Pop, and a value of only whitespace is removed. ToList copies the result, so
            // later changes to the caller's sequence don't show.
            this._genres = genres.Select(x => TrimValue(x))
                .Where(y => !string.IsNullOrEmpty(y)).ToList();
        }

        /// <summary>
        /// Sets the list of moods
        /// </summary>
        /// <param name="moods"></param>
        public void SetMoods(IEnumerable<string> moods)
        {
            var exceptionToThrow = ErrorGenerator.NullException(moods, "moods");
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }
            this._moods = moods.Select(x => TrimValue(x))
                .Where(y => !string.IsNullOrEmpty(y)).ToList();
        }

        public void SetMediaType(string mediaTypeCode, string mediaTypeName)
        {
            // The checks are chained with ??, so the first failure is thrown and later checks are
            // skipped; the code's Length is read only after the null-or-empty check passes. The
            // code is checked against a maximum length of 3 and the name against 100, with a null
            // name counted as length 0.
            var exceptionToThrow = ErrorGenerator.NullOrEmpty(mediaTypeCode, "mediaTypeCode")
                                    ?? ErrorGenerator.OutOfMaxRangeException(mediaTypeCode.Length, "mediaTypeCode", 3)
                                    ?? ErrorGenerator.OutOfMaxRangeException((mediaTypeName ?? string.Empty).Length, "mediaTypeName", 100);
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }
            _mediaTypeCode = mediaTypeCode;

            // A null or empty name falls back to the code, so SetMediaType("VID", null) sets both
            // the code and the name to VID.
            if (string.IsNullOrEmpty(mediaTypeName))
            {
                _mediaTypeName = _mediaTypeCode;
            }
            else
            {
                _mediaTypeName = mediaTypeName;
            }
        }

        public void SetIsDrmProtected(bool isDrmProtected)
        {
            _isDrmProtected = isDrmProtected;
        }

        private static string TrimValue(string value)
        {
            string output = Regex.Replace(value, @"\s", " ").Trim();
            return output;
        }
        #endregion

        long IMediaItemInfo.StorageBytes
        {
            get { return this.StorageBytes; }
        }
    }
}
