/*
 * Serializable link between a playlist category and a media item, carrying a sort position.
 * Identity rests on PlaylistCategoryItemId in both Equals and GetHashCode, and only SortValue can
 * change after construction, under a lock. The library reference is copied from the media item in
 * the constructor and is not a data member, so it reads 0 after deserialization.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    [KnownType(typeof(MediaItem))]
    public class PlaylistCategoryItem
    {
        [DataMember(Name = "PlaylistCategoryItemId")]
        private Guid _playlistCategoryItemId;
        [DataMember(Name = "PlaylistCategoryId")]
        private Guid _playlistCategoryId;
        [DataMember(Name = "MediaItem")]
        private MediaItem _mediaItem;
        [DataMember(Name = "SortValue")]
        private double _sortValue;
        private long _mediaLibraryReferenceId;
        /// <summary>
        /// Guards SortValue; deserialization skips field initializers, which is why OnDeserializing
        /// recreates it.
        /// </summary>
        private object _locker = new object();

        public PlaylistCategoryItem()
        {
        }

        public PlaylistCategoryItem(Guid playlistCategoryItemId, Guid playlistCategoryId, MediaItem mediaItem, double order)
        {
            _playlistCategoryItemId = playlistCategoryItemId;
            _playlistCategoryId = playlistCategoryId;
            _mediaItem = mediaItem;
            _sortValue = order;
            // Dereferences mediaItem, so a null item throws NullReferenceException here.
            _mediaLibraryReferenceId = mediaItem.MediaLibraryReferenceId;
        }

        #region overrides

        public override bool Equals(object obj)
        {
            bool result = false;
            // The class does not overload ==, so this is a reference check; an item with an empty
            // id equals only itself.
            if (this == obj)
            {
                result = true;
            }
            else if ( this.PlaylistCategoryItemId != Guid.Empty &&
                      obj is PlaylistCategoryItem &&
                      this.PlaylistCategoryItemId == ((PlaylistCategoryItem)obj).PlaylistCategoryItemId)
            {
                result = true;
            }
            return result;
        }
        
        /// <summary>
        /// Hashes by id when one is set, otherwise by reference, matching the cases in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                this.PlaylistCategoryItemId != Guid.Empty ?
                this.PlaylistCategoryItemId.GetHashCode() :
                base.GetHashCode();
        }

        #endregion

        #region public properties

        public virtual Guid PlaylistCategoryItemId
        {
			get { return _playlistCategoryItemId; }
        }

        public virtual Guid PlaylistCategoryId
		{
			get{ return _playlistCategoryId; } 
		}

        public virtual IMediaItem MediaItem
        {
            get { return _mediaItem; }
        }

        public virtual double SortValue
        {
			// Locked so reads and writes of the 64-bit value cannot interleave between threads.
			get { lock (_locker){ return _sortValue; }}
            set       { lock (_locker){   _sortValue = value;  }}
        }
        
        /// <summary>
        /// Library that our media item belongs to
        /// </summary>
        public virtual long MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
        }

        #endregion
        #region Serializaion

        /// <summary>
        /// Runs before fields are filled in; without it _locker would be null after deserialization
        /// and the lock in the SortValue accessors would throw.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            if (_locker == null)
            {
                _locker = new Object();
            }
        }

        #endregion
    }
}
