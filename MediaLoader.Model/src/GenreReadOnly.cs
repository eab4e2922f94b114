/*
 * Represents a genre as a named, comparable value that raises change notifications. Identity comes
 * from GenreId: Equals, GetHashCode and == treat two instances as the same only when they share a
 * non-empty GenreId. CompareTo and the < and > operators instead order genres by Name, using an
 * ordinal comparison. Name is the only settable state; it is guarded by a per-instance lock and
 * its changes go through a property-changed helper built from the PropertyChanged event. Whether a
 * genre can be modified is derived from MediaLibraryReferenceId, which is fixed at construction.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class GenreReadOnly : INotifyPropertyChanged, IGenreReadOnly, IComparable
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Guards _name in both the getter and the setter; each instance has its own lock, so it
        /// only serialises access to a single genre.
        /// </summary>
        private readonly object _locker = new object();
        private Guid _genreId;
        private string _name;
        private long _mediaLibraryReferenceId;


        /// <summary>
        /// Unique ID for the database
        /// </summary>
        public virtual Guid GenreId
        {
            get { return _genreId; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public virtual String Name
        {
            get
            {
                // We do some special locking here since there are certain situations on some servers should not allow genres to be created in certain
                // scenarios when a transaction is progress that has already dirtied (locked) rows in the database. In this case genres needs to be pulled
                // out of the database instead of created.

                lock ( _locker )
                {
                    return _name;
                }
            }
            set
            {
                // The helper wraps the locked section and is disposed after it; the assignment
                // runs only when CheckDirty, given whether the value differs from _name, returns
                // true.
                using (var helper = this.CreatePropertyChangedHelper( PropertyChanged, () => Name ) )
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(_name != value))
                            _name = value.TrimConstrainStringLength(100);
                    }
                }
            }
        }

        /// <summary>
        /// If false, means the media library for this genre is locked (User cannot modify.
        /// </summary>
        public virtual bool IsModifiable
        {
            // Any positive reference counts as modifiable; zero or a negative value does not. The
            // bool constructor maps true to 1 and false to 0, so it produces exactly these two
            // cases.
            get { return MediaLibraryReferenceId > 0; }
        }

        public virtual long MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
        }

        public GenreReadOnly()
        {
        }

        public GenreReadOnly(string genreName, bool isModifiable)
            : this(genreName, isModifiable ? 1L : 0L)
        {
        }

        /// <summary>
        /// Sets the fields directly instead of using the Name setter, so construction takes no lock
        /// and raises no PropertyChanged; the name still gets the same 100 limit as the setter.
        /// </summary>
        public GenreReadOnly(string genreName, long mediaLibraryReferenceId)
        {
            _name = genreName.TrimConstrainStringLength(100);
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        /// <summary>
        /// Only GenreId decides equality, checked against any IGenreReadOnly and not just this
        /// class. A genre with an empty GenreId equals nothing but itself, so two new genres both
        /// named Rock are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (ReferenceEquals(this, obj))
                result = true;
            else if ((obj == null))
                result = false;
            else if (GenreId == Guid.Empty)
                result = false;
            else
            {
                var query = obj as IGenreReadOnly;
                if ((query != null) && GenreId == query.GenreId)
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Matches Equals: genres with the same non-empty GenreId hash alike, and a genre with an
        /// empty GenreId falls back to its per-reference hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (GenreId != Guid.Empty)
                return GenreId.GetHashCode();

            return base.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Makes this instance's properties equal to <paramref name="sourceInstance"/>
        /// </summary>
        public virtual void RefreshFromInstance(IGenreReadOnly sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;

            // Copies through the Name setter so the lock, the length limit and change notification
            // all apply; GenreId and MediaLibraryReferenceId are left unchanged.
            this.Name = sourceInstance.Name;
        }

        #region IComparable & Comparing members

        /// <summary>
        /// Ordinal comparison is case-sensitive, so "Rock" sorts before "jazz" because uppercase
        /// letters have lower code points. Anything that is not a GenreReadOnly, including null,
        /// throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var q = obj as GenreReadOnly;
            if (q != null)
                return string.Compare(Name, q.Name, System.StringComparison.Ordinal);

            throw new ArgumentException("is not of Type GenreReadOnly.", "obj");
        }

        /// <summary>
        /// Two nulls or the same instance give 0, and a null left gives -1; a null right with a
        /// non-null left reaches CompareTo and throws.
        /// </summary>
        public static int Compare(GenreReadOnly left, GenreReadOnly right)
        {
            if (ReferenceEquals(left, right))
                return 0;

            if (ReferenceEquals(left, null))
                return -1;

            return left.CompareTo(right);
        }

        /// <summary>
        /// == follows GenreId identity while &lt; and &gt; follow Name, so two genres with the same
        /// name but different ids give false for ==, &lt; and &gt;.
        /// </summary>
        public static bool operator ==(GenreReadOnly left, GenreReadOnly right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);

            return left.Equals(right);
        }

        public static bool operator !=(GenreReadOnly left, GenreReadOnly right)
        {
            return !(left == right);
        }

        public static bool operator <(GenreReadOnly left, GenreReadOnly right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(GenreReadOnly left, GenreReadOnly right)
        {
            return Compare(left, right) > 0;
        }

        #endregion
    }
}
