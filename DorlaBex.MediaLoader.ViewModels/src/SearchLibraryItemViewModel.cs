/*
 * Presents one read-only media item in library search results, paired with a fixed position
 * number. Every property reads through to the wrapped item on each call, so values are never
 * cached and always reflect the item's current state. The view model itself stores only the item
 * reference and the index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.Callezo.Core;
using System.ComponentModel;
using System.Globalization;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class SearchLibraryItemViewModel : ViewModelBase, IMediaItemReadOnly
    {
        #region MEMBERS AND EVENTS

        #region Members

        private IMediaItemReadOnly wrappedItem;
        /// <summary>
        /// Set once by the constructor and exposed only as text through Index.
        /// </summary>
        private int index;

        #endregion

        #region Events

        /// <summary>
        /// Handlers are attached to and detached from the wrapped item itself when it implements
        /// INotifyPropertyChanged; otherwise both accessors do nothing, and subscribers receive no
        /// notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add 
            {
                var notifyPropChanged = wrappedItem as INotifyPropertyChanged;
                if (notifyPropChanged != null)
                    notifyPropChanged.PropertyChanged += value;
            }
            remove 
            {
                var notifyPropChanged = wrappedItem as INotifyPropertyChanged;
                if (notifyPropChanged != null)
                    notifyPropChanged.PropertyChanged -= value;
            }
        }

        #endregion

        #endregion

        #region INDEX

        public string Index
        {
            // Uses the invariant culture so the text does not vary with the user's culture
            // settings; for example, a negative value always uses the '-' sign.
            get { return index.ToString(CultureInfo.InvariantCulture); }
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Exposes the same instance that was passed to the constructor.
        /// </summary>
        public IMediaItemReadOnly WrappedItem
        {
            get { return wrappedItem; }
        }


        /// <summary>
        /// Like every forwarding property below, this dereferences the wrapped item, which the
        /// constructor does not check, so a null item throws NullReferenceException on first read.
        /// </summary>
        public Guid MediaItemId
        {
            get { return wrappedItem.MediaItemId; }
        }

        public string MediaLocation 
        {
            get { return wrappedItem.MediaLocation; }
        }

        public DateTime DateAdded
        {
            get { return wrappedItem.DateAdded; }
        }

        public string Title
        {
            get { return wrappedItem.Title; }
        }

        public IMediaTypeReadOnly MediaType
        {
            get { return wrappedItem.MediaType; }
        }

        public IEnumerable<IGenreReadOnly> Genres
        {
            get { return wrappedItem.Genres; }
        }

        public IEnumerable<IMoodReadOnly> Moods
        {
            get { return wrappedItem.Moods; }
        }

        public MediaStatus MediaStatus
        {
            get { return wrappedItem.MediaStatus; }
        }

        public string Artist
        {
            get { return wrappedItem.Artist; }
        }

        public string Album
        {
            get { return wrappedItem.Album; }
        }

        public int? Year
        {
            get { return wrappedItem.Year; }
        }

        public string Comment
        {
            get { return wrappedItem.Comment; }
        }

        public int? TrackNumber
        {
            get { return wrappedItem.TrackNumber; }
        }

        public TimeSpan? Duration
        {
            get { return wrappedItem.Duration; }
        }

        public int? BeatsPerMinute
        {
            get { return wrappedItem.BeatsPerMinute; }
        }

        public string Lyrics
        {
            get { return wrappedItem.Lyrics; }
        }

        public string PLine
        {
            get { return wrappedItem.PLine; }
        }

        public string Composer
        {
            get { return wrappedItem.Composer; }
        }

        public Uri Website
        {
            get { return wrappedItem.Website; }
        }

        public Uri BuyLink
        {
            get { return wrappedItem.BuyLink; }
        }

        public string Label
        {
            get { return wrappedItem.Label; }
        }

        public string InternationalStandardRecordingCode
        {
            get { return wrappedItem.InternationalStandardRecordingCode; }
        }

        public string Catalog
        {
            get { return wrappedItem.Catalog; }
        }

        public string UniversalProductCode
        {
            get { return wrappedItem.UniversalProductCode; }
        }

        public long StorageBytes
        {
            get { return wrappedItem.StorageBytes; }
        }
        #endregion

        #region CTOR

        public SearchLibraryItemViewModel(IMediaItemReadOnly readOnlyItem, int index)
        {
            // Keeps a reference to the item rather than a copy, so later changes to it show
            // through the properties.
            this.wrappedItem = readOnlyItem;
            this.index = index;
        }

        #endregion

        #region PUBLIC METHODS

        public override string ToString()
        {
            // Fixed text, independent of the wrapped item, for any display that falls back to
            // ToString.
            return "Search Item";
        }

        #endregion
    }
}
