/*
 * Keeps one media item's values behind a single lock and lets them be replaced in place. The
 * constructor copies the scalar values from a mutable item and takes the media type, genre and
 * mood instances from the caller, snapshotting the two sequences into lists. Every getter reads
 * its field under the lock, and RefreshFromInstance overwrites every field except the id under
 * that same lock, so the object reference never changes while its values do. Change notifications
 * go out only after the lock is released: an empty property name after a refresh, and
 * "MediaStatus" after an upload completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The library's read-only copy of a media item, holding the library's shared genre, mood and
    /// media type instances. Refreshing copies the values of a newer copy into this instance, so
    /// references held by lists and views stay valid and see the new values.
    /// </summary>
    internal sealed class MediaItemReadOnly : IMediaItemReadOnly, INotifyPropertyChanged
    {
        /// <summary>
        /// The one lock behind every getter and both mutators; a getter called while a refresh is
        /// writing waits until all fields have been written.
        /// </summary>
        private readonly object _locker = new object();
        private string _mediaLocation;
        private DateTime _dateAdded;
        private string _title;
        private IMediaTypeReadOnly _mediaType;
        private IEnumerable<IGenreReadOnly> _genres;
        private IEnumerable<IMoodReadOnly> _moods;
        private MediaStatus _mediaStatus;
        private string _artist;
        private string _album;
        private int? _year;
        private string _comment;
        private int? _trackNumber;
        private TimeSpan? _duration;
        private int? _beatsPerMinute;
        private string _lyrics;
        private string _pLine;
        private string _composer;
        private Uri _website;
        private Uri _buyLink;
        private string _label;
        private string _internationalStandardRecordingCode;
        private string _catalog;
        private string _universalProductCode;
        private long _storageBytes;

        /// <summary>
        /// Copies the item's values; genres, moods and media type are the given read-only
        /// instances.
        /// </summary>
        public MediaItemReadOnly(IMediaItem mediaItem, IMediaTypeReadOnly mediaType, IEnumerable<IGenreReadOnly> genres, IEnumerable<IMoodReadOnly> moods)
        {
            // The id is set only here and RefreshFromInstance never touches it, so it stays fixed
            // while every other value can change.
            MediaItemId = mediaItem.MediaItemId;
            _mediaLocation = mediaItem.MediaLocation;
            _dateAdded = mediaItem.DateAdded;
            _title = mediaItem.Title;
            _mediaType = mediaType;
            // ToList snapshots the sequences, so a lazy query or a caller's list that changes
            // later does not alter this item's genres or moods.
            _genres = genres.ToList();
            _moods = moods.ToList();
            _mediaStatus = mediaItem.MediaStatus;
            _artist = mediaItem.Artist;
            _album = mediaItem.Album;
            _year = mediaItem.Year;
            _comment = mediaItem.Comment;
            _trackNumber = mediaItem.TrackNumber;
            _duration = mediaItem.Duration;
            _beatsPerMinute = mediaItem.BeatsPerMinute;
            _lyrics = mediaItem.Lyrics;
            _pLine = mediaItem.PLine;
            _composer = mediaItem.Composer;
            _website = mediaItem.Website;
            _buyLink = mediaItem.BuyLink;
            _label = mediaItem.Label;
            _internationalStandardRecordingCode = mediaItem.Isrc;
            _catalog = mediaItem.Catalog;
            _universalProductCode = mediaItem.UniversalProductCode;
            _storageBytes = mediaItem.StorageBytes;
        }

        /// <summary>
        /// Raised only after the lock has been released, by RefreshFromInstance and
        /// UpdateUploadCompletedStatus.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public Guid MediaItemId { get; private set; }

        public string MediaLocation
        {
            get { lock (_locker) { return _mediaLocation; } }
        }

        public DateTime DateAdded
        {
            get { lock (_locker) { return _dateAdded; } }
        }

        public string Title
        {
            get { lock (_locker) { return _title; } }
        }

        public IMediaTypeReadOnly MediaType
        {
            get { lock (_locker) { return _mediaType; } }
        }

        public IEnumerable<IGenreReadOnly> Genres
        {
            // Hands out the stored list itself, not a copy; a refresh assigns a new list instead
            // of altering this one, so an enumeration already under way keeps running over the old
            // genres.
            get { lock (_locker) { return _genres; } }
        }

        public IEnumerable<IMoodReadOnly> Moods
        {
            get { lock (_locker) { return _moods; } }
        }

        public MediaStatus MediaStatus
        {
            get { lock (_locker) { return _mediaStatus; } }
        }

        public string Artist
        {
            get { lock (_locker) { return _artist; } }
        }

        public string Album
        {
            get { lock (_locker) { return _album; } }
        }

        public int? Year
        {
            get { lock (_locker) { return _year; } }
        }

        public string Comment
        {
            get { lock (_locker) { return _comment; } }
        }

        public int? TrackNumber
        {
            get { lock (_locker) { return _trackNumber; } }
        }

        public TimeSpan? Duration
        {
            get { lock (_locker) { return _duration; } }
        }

        public int? BeatsPerMinute
        {
            get { lock (_locker) { return _beatsPerMinute; } }
        }

        public string Lyrics
        {
            get { lock (_locker) { return _lyrics; } }
        }

        public string PLine
        {
            get { lock (_locker) { return _pLine; } }
        }

        public string Composer
        {
            get { lock (_locker) { return _composer; } }
        }

        public Uri Website
        {
            get { lock (_locker) { return _website; } }
        }

        public Uri BuyLink
        {
            get { lock (_locker) { return _buyLink; } }
        }

        public string Label
        {
            get { lock (_locker) { return _label; } }
        }

        public string InternationalStandardRecordingCode
        {
            get { lock (_locker) { return _internationalStandardRecordingCode; } }
        }

        public string Catalog
        {
            get { lock (_locker) { return _catalog; } }
        }

        public string UniversalProductCode
        {
            get { lock (_locker) { return _universalProductCode; } }
        }

        public long StorageBytes
        {
            get { lock (_locker) { return _storageBytes; } }
        }

        /// <summary>
        /// Takes every value of the source; listeners are told that all properties changed.
        /// </summary>
        public void RefreshFromInstance(IMediaItemReadOnly sourceInstance)
        {
            // Copying an instance onto itself would change nothing and still raise a notification,
            // so it returns at once.
            if (ReferenceEquals(this, sourceInstance))
                return;

            // All fields are written inside one lock, so a getter on another thread sees each
            // field either wholly before or wholly after the refresh.
            lock (_locker)
            {
                _mediaLocation = sourceInstance.MediaLocation;
                _dateAdded = sourceInstance.DateAdded;
                _title = sourceInstance.Title;
                // The media type is taken by reference, not copied, so this item keeps pointing at
                // the same instance as the source.
                _mediaType = sourceInstance.MediaType;
                // New lists are built from the source's sequences, so later changes to the
                // source's collections do not show up here.
                _genres = sourceInstance.Genres.ToList();
                _moods = sourceInstance.Moods.ToList();
                _mediaStatus = sourceInstance.MediaStatus;
                _artist = sourceInstance.Artist;
                _album = sourceInstance.Album;
                _year = sourceInstance.Year;
                _comment = sourceInstance.Comment;
                _trackNumber = sourceInstance.TrackNumber;
                _duration = sourceInstance.Duration;
                _beatsPerMinute = sourceInstance.BeatsPerMinute;
                _lyrics = sourceInstance.Lyrics;
                _pLine = sourceInstance.PLine;
                _composer = sourceInstance.Composer;
                _website = sourceInstance.Website;
                _buyLink = sourceInstance.BuyLink;
                _label = sourceInstance.Label;
                _internationalStandardRecordingCode = sourceInstance.InternationalStandardRecordingCode;
                _catalog = sourceInstance.Catalog;
                _universalProductCode = sourceInstance.UniversalProductCode;
                _storageBytes = sourceInstance.StorageBytes;
            }

            // With INotifyPropertyChanged an empty property name means that all properties may
            // have changed, so a single event makes a bound view re-read every value.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Marks the item as uploaded once its file has reached the service.
        /// </summary>
        public void UpdateUploadCompletedStatus()
        {
            bool changed;
            lock (_locker)
            {
                // The comparison happens under the lock, so only a call that actually moves the
                // status to Uploaded sets changed; if the status is already Uploaded, changed is
                // false and no event is raised.
                changed = _mediaStatus != MediaStatus.Uploaded;
                _mediaStatus = MediaStatus.Uploaded;
            }

            // The event is raised after the lock is released, so handlers run without holding it.
            if (changed)
                RaisePropertyChanged("MediaStatus");
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed by another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
