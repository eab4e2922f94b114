using System;

namespace MediaLoader.Model
{
    /// <summary>
    /// A domain entity must implement an equality comparison in order to determine whether two objects are equal in the domain sense,
    /// without resorting to object identity
    /// </summary>
    public class MediaItemMoodRow
    {
        /// <summary>
        /// To be used for EF and serialization when instantiated, EF will overwrite with true contents, so do not explicitly
        /// instantiate members
        /// </summary>
        public MediaItemMoodRow()
        {
            _mediaLibraryReferenceId = 1;
        }


        /// <summary>
        /// Creator for instances of MediaItemMoodRow.
        /// It ensures that all relevant properties are
        /// initialized correctly
        /// </summary>
        public MediaItemMoodRow(Guid mediaItemId, Guid moodId) : this()
        {
            MediaItemId = mediaItemId;
            MoodId = moodId;
        }

        public virtual Guid MediaItemId { get; protected set; }
        public virtual Guid MoodId { get; protected set; }
        private long _mediaLibraryReferenceId;

        #region DomainEntity Overrides

        public override bool Equals(object obj)
        {
            var result = false;
            if (ReferenceEquals(this, obj))
            {
                result = true;
            }

            else if (obj == null)
            {
                result = false;
            }

            else if (MediaItemId == Guid.Empty)
            {
                result = false;
            }

            else
            {
                // Both MediaItemId and MoodId are compared, so rows are equal only when they link
                // the same media item to the same mood.
                var other = obj as MediaItemMoodRow;
                if (other != null && MediaItemId == other.MediaItemId && MoodId == other.MoodId)
                {
                    result = true;
                }
            }

            return result;
        }


        public override int GetHashCode()
        {
            // The hash comes from MediaItemId, which equality also tests, so equal rows
            // produce the same hash in hashed collections.
            return MediaItemId != Guid.Empty ? MediaItemId.GetHashCode() : base.GetHashCode();
        }

        #endregion DomainEntity Overrides



        #region Inline Domain Model Logic


        public virtual long MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
        }


        #endregion
    }
}
