/*
 * Represents a row linking a media item to a genre, identified by the pair of ids rather than by
 * reference. Equality and hashing depend on the ids once MediaItemId is set; until then an
 * instance equals only itself.
 */
using System;

namespace MediaLoader.Model
{
    /// <summary>
    /// DB Table: MediaItemGenre
    /// </summary>
    public class MediaItemGenreRow
    {
        private long _mediaLibraryReferenceId;

        // Constructors

        public MediaItemGenreRow()
        {
            // The library reference defaults to 1, and nothing in this class assigns the private
            // field afterwards, so MediaLibraryReferenceId always reports 1.
            _mediaLibraryReferenceId = 1L;
        }

        public MediaItemGenreRow(Guid mediaItemId, Guid genreId) : this()
        {
            this.MediaItemId = mediaItemId;
            this.GenreId = genreId;
        }

        // Properties

        public virtual Guid MediaItemId { get; protected set; }

        public virtual Guid GenreId { get; protected set; }

        // Equality-related methods and properties

        /// <summary>
        /// Override for <see cref="Object.Equals(object)"/>.
        /// </summary>
        /// <param name="obj">The object to which this instance should be compared.</param>
        /// <returns>Returns whether this instance is the same as the given object.</returns>
        public override bool Equals(object obj)
        {
            bool returnValue = false;

            if (object.ReferenceEquals(this, obj))
            {
                returnValue = true;
            }
            else if (obj == null)
            {
                returnValue = false;
            }
            else if (this.MediaItemId == Guid.Empty)
            {
                // With an empty MediaItemId the row equals only itself, a case the reference check
                // above has already returned true for.
                returnValue = false;
            }
            else
            {
                MediaItemGenreRow other = obj as MediaItemGenreRow;
                if (other != null)
                {
                    // Both ids must match, e.g. the same media item paired with a different genre
                    // is not equal.
                    if (this.MediaItemId == other.MediaItemId && this.GenreId == other.GenreId)
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        public override int GetHashCode()
        {
            // Hashing only MediaItemId stays consistent with Equals, since equal rows share it;
            // one item under several genres hashes alike but still compares unequal. An empty id
            // falls back to the reference hash, matching reference-only equality.
            if (this.MediaItemId == Guid.Empty)
            {
                return base.GetHashCode();
            }

            return this.MediaItemId.GetHashCode();
        }

        public virtual long MediaLibraryReferenceId { get { return _mediaLibraryReferenceId; } }
    }
}
