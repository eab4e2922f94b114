/*
 * Holds a media type's id, three-character code, name and library reference id, and reports name
 * and code changes through PropertyChanged. Name and code are read and written under a private
 * lock, and each setter builds a change helper before taking that lock. Equality and hashing match
 * by MediaTypeId when it is set and fall back to reference identity when it is Guid.Empty, while
 * ordering compares TypeName ordinally.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class MediaTypeReadOnly : INotifyPropertyChanged, IMediaTypeReadOnly, IComparable
    {
        #region Private Members

        private readonly object _locker = new object();
        private PropertyChangedEventHandler _propertyChanged;

        private Guid _mediaTypeId;
        private string _typeName;
        private string _typeCode;
        private long _mediaLibraryReferenceId;

        #endregion

        #region Public Properties

        /// <summary>
        /// Occurs when the value of a property is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscription: read the current delegate, build the combined one, and
                // publish it only if no other thread replaced the field meanwhile, otherwise
                // retry.
                PropertyChangedEventHandler original, exchanged;
                do
                {
                    original = _propertyChanged;
                    exchanged = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref _propertyChanged, exchanged, original));
            }

            remove
            {
                // Same compare-and-swap retry as add, so concurrent unsubscribes do not overwrite
                // each other.
                PropertyChangedEventHandler original, exchanged;
                do
                {
                    original = _propertyChanged;
                    exchanged = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref _propertyChanged, exchanged, original));
            }
        }
        public virtual Guid MediaTypeId
        {
            get { return _mediaTypeId; }
        }
        public virtual string TypeName
        {
            get
            {
                lock (_locker)
                {
                    return _typeName;
                }
            }
            set
            {
                using (var handler = this.CreatePropertyChangedHelper(_propertyChanged, () => TypeName))
                {
                    lock (_locker)
                    {
                        // The stored value is assigned only when CheckDirty returns true for a
                        // differing value, and it is the length-constrained form, not value
                        // itself.
                        if (handler.CheckDirty(_typeName != value))
                        {
                            _typeName = value.TrimConstrainStringLength(100);
                        }
                    }
                }
            }
        }
        public virtual string TypeCode
        {
            get
            {
                lock (_locker)
                {
                    return _typeCode;
                }
            }
            set
            {
                using (var handler = this.CreatePropertyChangedHelper(_propertyChanged, () => TypeCode))
                {
                    lock (_locker)
                    {
                        if (handler.CheckDirty(_typeCode != value))
                        {
                            _typeCode = value.TrimConstrainStringLength(3);
                        }
                    }
                }
            }
        }
        public virtual bool IsModifiable
        {
            // Any positive reference id counts as modifiable. The bool constructor stores 1 for
            // true and 0 for false, so new MediaTypeReadOnly("MP3", "Audio", true) reports true.
            get { return MediaLibraryReferenceId > 0L; }
        }

        public virtual long MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
        }

        #endregion

        #region Constructor(s)

        public MediaTypeReadOnly() { }

        public MediaTypeReadOnly(string typeCode, string typeName, bool isModifiable)
            : this(typeCode, typeName, isModifiable ? 1L : 0L)
        { }

        /// <summary>
        /// Fields are written directly, so no change notification is raised. No constructor here
        /// sets MediaTypeId, so these instances start with Guid.Empty.
        /// </summary>
        public MediaTypeReadOnly(string typeCode, string typeName, long mediaLibraryReferenceId)
        {
            _typeCode = typeCode.TrimConstrainStringLength(3);
            _typeName = typeName.TrimConstrainStringLength(100);
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        #endregion

        #region System.Object

        /// <summary>
        /// With an empty MediaTypeId the object equals only itself, even when another instance also
        /// has an empty id. Otherwise any IMediaTypeReadOnly with the same id matches, whatever its
        /// name or code.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (ReferenceEquals(this, obj))
                result = true;

            else if (obj == null)
                result = false;

            else if (MediaTypeId == Guid.Empty)
                result = false;

            else
            {
                var target = obj as IMediaTypeReadOnly;
                if (target != null 
                    && MediaTypeId.Equals(target.MediaTypeId))
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// A set id yields the id's hash, so objects that Equals matches hash alike. An empty id
        /// falls back to the reference hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (MediaTypeId != Guid.Empty)
                return MediaTypeId.GetHashCode();
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return TypeName;
        }

        #endregion
        #region CompositeType

        /// <summary>
        /// Name and code go through the setters, so they are constrained and change-checked.
        /// MediaTypeId and MediaLibraryReferenceId stay unchanged, and a null source throws
        /// NullReferenceException.
        /// </summary>
        public virtual void RefreshFromInstance(IMediaTypeReadOnly sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;

            this.TypeName = sourceInstance.TypeName;
            this.TypeCode = sourceInstance.TypeCode;
        }

        public virtual int CompareTo(object obj)
        {
            var type = obj as MediaTypeReadOnly;
            if (type == null)
                throw new ArgumentException("is not of Type MediaTypeReadOnly.", "obj");

            // Ordinal comparison goes by character code, so "Zip" sorts before "audio".
            return String.Compare(TypeName, type.TypeName, StringComparison.Ordinal);
        }

        #endregion

        /// <summary>
        /// A non-null left with a null right reaches CompareTo, which throws ArgumentException.
        /// </summary>
        public static int Compare(MediaTypeReadOnly left, MediaTypeReadOnly right)
        {
            // If both are the same instance (or both null), they are equal.
            if (ReferenceEquals(left, right))
                return 0;

            // If left is null, then right is greater.
            if (ReferenceEquals(left, null))
                return -1;

            // If left is not null, compare with right.
            return left.CompareTo(right);
        }

        public static bool operator ==(MediaTypeReadOnly left, MediaTypeReadOnly right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(MediaTypeReadOnly left, MediaTypeReadOnly right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Ordering follows TypeName while == follows MediaTypeId. Two types with the same name and
        /// different ids are therefore neither &lt; nor &gt; each other, yet still !=.
        /// </summary>
        public static bool operator <(MediaTypeReadOnly left, MediaTypeReadOnly right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(MediaTypeReadOnly left, MediaTypeReadOnly right)
        {
            return Compare(left, right) > 0;
        }
    }
}
