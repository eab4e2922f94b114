/*
 * Represents a named mood whose identity for equality and hashing is MoodId, while ordering uses
 * an ordinal comparison of Name, so the two can disagree. Name is the only mutable state: its
 * getter and setter take a private lock, and the setter reports changes through a helper and
 * stores only values that differ. Whether a mood may be edited comes from the media library
 * reference id given at construction. RefreshFromInstance copies a source mood's name onto this
 * instance through the same setter.
 */
using System;
using System.ComponentModel; // for INotifyPropertyChanged
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;
using System.Xml.XPath;

namespace MediaLoader.Model
{
	public class MoodReadOnly : INotifyPropertyChanged, IMoodReadOnly, IComparable
	{
        #region Event Handling

        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Data Member Declarations

        /// <summary>
        /// Guards _name only; the id fields are read without it.
        /// </summary>
        private readonly object _locker = new object();

        private Guid _moodId;
        private string _name;

        private long _mediaLibraryReferenceId;

        #endregion

        #region Domain Specific Properties

        public virtual Guid MoodId
        {
            get
            {
                return _moodId;
            }
        }

        public virtual string Name
        {
            get 
            {
                string localVar;
                lock(_locker)
                {
                    localVar = _name;
                }
                return localVar;
            }
            set
            {
                using (NotifyPropertyChangedHelper helper =
                    this.CreatePropertyChangedHelper(PropertyChanged, () => Name))
                {
                    // CheckDirty receives the result of comparing the incoming value with the
                    // stored name, and only a differing value is stored, after
                    // TrimConstrainStringLength with a limit of 100.
                    if (helper.CheckDirty(_name != value))
                    {
                        lock (_locker)
                            _name = value.TrimConstrainStringLength(100);
                    }
                }
            }
        }

        public virtual bool IsModifiable
        {
            get
            {
                // Any reference id above zero counts as modifiable; the bool constructor maps true
                // to 1 and false to 0, so true gives an editable mood and false does not.
                return MediaLibraryReferenceId > 0;
            }
        }

        public virtual long MediaLibraryReferenceId
        {
            get
            {
                return _mediaLibraryReferenceId;
            }
        }

        #endregion

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="MoodReadOnly" /> class.
        /// </summary>
        public MoodReadOnly()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoodReadOnly" /> class.
        /// </summary>
        public MoodReadOnly(string moodName, bool isModifiable)
            : this(moodName, isModifiable ? 1 : 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoodReadOnly" /> class.
        /// </summary>
        public MoodReadOnly(string moodName, long mediaLibraryReferenceId)
        {
            _name = moodName.TrimConstrainStringLength(100);
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        #endregion

        #region Equals / GetHashCode / ToString

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            //if the objects are in the same memory location, they are the same.
            if (ReferenceEquals(this, obj))
            {
                isEqual = true;

                //if not, compare the objects.
            }
            else if (obj == null)
            {
                isEqual = false;

                //make sure the IDs are not unassigned
            }
            else if (MoodId == Guid.Empty)
            {
                isEqual = false;

                //make sure they are the same type
            }
            else if (obj is IMoodReadOnly)
            {
                // Any IMoodReadOnly with the same id matches, not only MoodReadOnly instances.
                if (MoodId == ((IMoodReadOnly)obj).MoodId)
                    isEqual = true;
            }

            return isEqual;
        }

        /// <summary>
        /// <see cref="Object.GetHashCode()"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Falls back to the reference hash while MoodId is empty, which matches Equals
            // treating such instances as equal only to themselves.
            return MoodId != Guid.Empty
                ? MoodId.GetHashCode()
                : base.GetHashCode();
        }

        /// <summary>
        /// <see cref="Object.ToString()"/>
        /// </summary>
        public override string ToString()
        {
            // Returns null for an instance built with the parameterless constructor, since _name
            // is then unset.
            return Name;
        }

        #endregion


        #region RefreshFromInstance

        public virtual void RefreshFromInstance(IMoodReadOnly sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;

            // Goes through the Name setter so the length limit and change reporting apply; the id
            // and reference id are not copied.
            Name = sourceInstance.Name;
        }

        #endregion



        #region IComparable / IComparable<T> / operator methods

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public int CompareTo(object obj)
        {
            // Ordinal comparison puts "Zen" before "calm" because uppercase letters have lower
            // code points; anything that is not a MoodReadOnly, including null, throws.
            MoodReadOnly item = obj as MoodReadOnly;
            if (item != null)
                return string.Compare(Name, item.Name, StringComparison.Ordinal);

            throw new ArgumentException("is not of Type MoodReadOnly.", "obj");
        }

        /// <summary>
        /// <see cref="CompareTo"/>
        /// </summary>
        public static int Compare(MoodReadOnly left, MoodReadOnly right)
        {
            // A null left sorts below everything, but a null right with a non-null left reaches
            // CompareTo and throws ArgumentException.
            if (ReferenceEquals(left, right))
                return 0;
            if (ReferenceEquals(left, null))
                return -1;

            return left.CompareTo(right);
        }

        /// <summary>
        /// <see cref="Equals(Object)"/>
        /// </summary>
        public static bool operator ==(MoodReadOnly left, MoodReadOnly right)
        {
            // Two nulls are equal; otherwise equality follows Equals, so an instance with an empty
            // MoodId is == only to itself.
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        /// <summary>
        /// <see cref="Equals(Object)"/>
        /// </summary>
        public static bool operator !=(MoodReadOnly left, MoodReadOnly right)
        {
            return !(left == right);
        }

        /// <summary>
        /// <see cref="CompareTo"/>
        /// </summary>
        public static bool operator <(MoodReadOnly left, MoodReadOnly right)
        {
            return Compare(left, right) < 0;
        }

        /// <summary>
        /// <see cref="CompareTo"/>
        /// </summary>
        public static bool operator >(MoodReadOnly left, MoodReadOnly right)
        {
            return Compare(left, right) > 0;
        }

        #endregion

	}
}
