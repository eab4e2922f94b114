/*
 * Represents a playlist-category entry that places a media item at a sort position within a
 * category, passing the item id, sort value and optional row id to the ordered-row base.
 * Constructors differ in whether the row id and library reference are supplied; those that omit
 * the library reference use 1, and it can be changed later through its setter.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    /// <summary>
    /// DB table:  PlaylistCategoryItem
    /// </summary>
    [DataContract]
    public class PlaylistCategoryItemRow : OrderedItemRowBase 
    {
        /// <summary>
        /// Serialized under the name PlaylistCategoryId, so the contract uses the public property's
        /// name rather than the private field's.
        /// </summary>
        [DataMember(Name = "PlaylistCategoryId")]
        private Guid _playlistCategoryId;

        /// <summary>
        /// Not marked as a data member, so it is not part of the serialized contract.
        /// </summary>
        private long _mediaLibraryReferenceId;

        // Constructors

        public PlaylistCategoryItemRow()
        {
            _mediaLibraryReferenceId = 1L;
        }

        public PlaylistCategoryItemRow(Guid playlistCategoryId, Guid mediaItemId, double sortValue) : base(mediaItemId, sortValue)
        {
            _playlistCategoryId = playlistCategoryId;
            _mediaLibraryReferenceId = 1L;
        }

        public PlaylistCategoryItemRow(Guid playlistCategoryId, Guid mediaItemId, long mediaLibraryReferenceId, double sortValue) : base(mediaItemId, sortValue)
        {
            _playlistCategoryId = playlistCategoryId;
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        public PlaylistCategoryItemRow(Guid playlistCategoryItemId, Guid playlistCategoryId, Guid mediaItemId, long mediaLibraryReferenceId,  double sortValue) : base(playlistCategoryItemId, mediaItemId, sortValue)
        {
            _playlistCategoryId = playlistCategoryId;
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        public PlaylistCategoryItemRow(Guid playlistCategoryId, IOrderedMediaItem sourceItem) : base(sourceItem) 
        {
            _playlistCategoryId = playlistCategoryId;
            _mediaLibraryReferenceId = 1L;
        }

        // Properties

        public virtual Guid PlaylistCategoryId { get { return _playlistCategoryId; } }

        public virtual long MediaLibraryReferenceId { get { return _mediaLibraryReferenceId; } set { _mediaLibraryReferenceId = value; } }
    }
}
