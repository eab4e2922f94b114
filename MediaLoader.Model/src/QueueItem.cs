/*
 * Defines two data-contract model classes: QueueItem, an ordered entry wrapping a MediaItem with a
 * sort value, and CategoryReadOnly, a named category with a type and an optional parent id. Both
 * use Guid-based identity, where an empty id matches nothing but the same reference. Each guards
 * its writable data property with a private lock object, which is recreated in an OnDeserializing
 * callback. Writes to SortValue and Name go through a NotifyPropertyChangedHelper that is told
 * whether the value differs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract()]
    [KnownType(typeof(MediaItem))]
    public class QueueItem : INotifyPropertyChanged
    {
        #region Constructor
        /// <summary>
        /// This constructor is here because it needs to be called by MediaLibraryManager, should convert it internal, but then it needs to ba an interlan EF Object
        /// </summary>
        public QueueItem()
        { }
        /// <summary>
        /// This constructor is here because it needs to be called by MediaLibraryManager, should convert it internal, but then it needs to ba an interlan EF Object
        /// </summary>
        public QueueItem(Guid queueItemId, MediaItem mediaItem, double order)
        {
            // Apart from deserialization, only this constructor sets the id, media item and
            // station reference; the parameterless one leaves them at Guid.Empty, null and 0.
            _queueItemId = queueItemId;
            _mediaItem = mediaItem;
            _sortValue = order;
            _stationReferenceId = 1L;
        }
        #endregion

        public override bool Equals(object obj)
        {
            bool result = false;
            if (ReferenceEquals(this, obj))
            {
                result = true;
            }
            else if (this.QueueItemId != Guid.Empty && obj is QueueItem && this.QueueItemId == ((QueueItem)obj).QueueItemId)
            {
                result = true;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // QueueItemId has no setter, so a constructed item's hash never moves from the
            // reference-based one to the Guid one.
            if (QueueItemId != Guid.Empty)
            {
                return this.QueueItemId.GetHashCode();
            }
            return base.GetHashCode();
        }

        #region Fields
        [DataMember(Name = "QueueItemId")] private Guid _queueItemId;
        [DataMember(Name = "MediaItem")] private MediaItem _mediaItem;
        [DataMember(Name = "SortValue")] private double _sortValue;
        private long _stationReferenceId;
        /// <summary>
        /// Not a data member; only SortValue locks on it.
        /// </summary>
        private object _locker = new object();
        #endregion
        #region Events

        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public virtual Guid QueueItemId
        {
            get { return this._queueItemId; }
        }
        public virtual IMediaItem MediaItem
        {
            get { return this._mediaItem; }
        }
        public virtual double SortValue
        {
            get { lock (_locker) { return this._sortValue; } }
            set
            {
                // The helper is created before the lock and disposed after the lock is released,
                // so whatever it does on disposal runs outside the lock; CheckDirty receives
                // whether the stored value differs and gates the assignment.
                using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(this.PropertyChanged, () => SortValue))
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(this._sortValue != value))
                        {
                            this._sortValue = value;
                        }
                    }
                }
            }
        }

        public virtual long StationReferenceId
        {
            get { return this._stationReferenceId; }
        }
        #endregion
        #region Methods


        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            // Runs before the data members are read in, so the lock exists before any SortValue
            // access on the deserialized item.
            if (_locker == null) _locker = new object();
        }
        #endregion
    }
    /// <summary>
    /// Creates an Plain Old Clr Object (POCO) Category The category can be effectively be 
    /// either a library-category (modifiable) or a station-category (read-only)
    /// 
    /// </summary>
    [DataContract()]
    public class CategoryReadOnly : INotifyPropertyChanged, ICategoryReadOnly
    {
        #region Constructor
        public CategoryReadOnly()
        {
        }

        public CategoryReadOnly(Guid categoryId)
        {
            this._categoryId = categoryId;
        }

        /// <summary>
        /// This constructor leaves CategoryId at Guid.Empty, and CategoryId has no setter, so such
        /// a category equals only itself and hashes by reference.
        /// </summary>
        public CategoryReadOnly(string name, CategoryType categoryType, Guid? parentId, long mediaLibraryReferenceId)
        {
            this._name = name.TrimConstrainStringLength(100);
            this._categoryType = categoryType;
            this._parentCategoryId = parentId;
            this._mediaLibraryReferenceId = mediaLibraryReferenceId;
        }
        #endregion

        public override bool Equals(object obj)
        {
            bool result = false;
            if (Object.ReferenceEquals(this, obj))
            {
                result = true;
            }
            else if (obj == null)
            {
                result = false;
            }
            else if (this.CategoryId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                // We assume that the CategoryId is unique, otherwise we're in trouble.
                ICategoryReadOnly categoryReadOnly = obj as ICategoryReadOnly;
                if (categoryReadOnly != null && this.CategoryId == categoryReadOnly.CategoryId)
                {
                    result = true;
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            if (this.CategoryId != Guid.Empty)
            {
                // We assume that the CategoryId is unique, otherwise we're in trouble.
                return this.CategoryId.GetHashCode();
            }
            return base.GetHashCode();
        }

        #region Fields
        [DataMember(Name = "CategoryId")] private Guid _categoryId;
        [DataMember(Name = "Name")]  private string _name;
        [DataMember(Name = "CategoryType")] private CategoryType _categoryType;
        [DataMember(Name = "ParentCategoryId")] private Guid? _parentCategoryId;
        #endregion
        #region Events

        /// <summary>
        /// Event. Raised when a publicly visible variable is 'dirtied'.
        /// </summary>
        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties

        public virtual Guid CategoryId
        {
            get { return this._categoryId; }
        }

        public virtual string Name
        {
            get { lock (_locker) { return this._name; } }
            set
            {
                using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(this.PropertyChanged, () => Name))
                {
                    lock (_locker)
                    {
                        // Same pattern as SortValue, except that the dirty check compares the raw
                        // value while the stored value passes through TrimConstrainStringLength
                        // with a limit of 100.
                        if (helper.CheckDirty(this._name != value))
                        {
                            this._name = value.TrimConstrainStringLength(100);
                        }
                    }
                }
            }
        }

        public virtual CategoryType CategoryType
        {
            get { return this._categoryType; }
        }

        public virtual Guid? ParentCategoryId
        {
            get { return this._parentCategoryId; }
        }

        public virtual bool IsModifiable
        {
            get
            {
                // A reference id above zero means modifiable; the reference id is not a data
                // member, so a deserialized category reads 0 and reports not modifiable.
                return (this.MediaLibraryReferenceId > 0);
            }
        }
        #region Model base class
        public virtual long MediaLibraryReferenceId
        {
            get { return this._mediaLibraryReferenceId; }
            set { this._mediaLibraryReferenceId = value; }
        }
        private object _locker = new object();
        private long _mediaLibraryReferenceId;
        #endregion


        /// <summary>
        /// Copies only Name, through its setter, so the change check, length limit and notification
        /// all apply; copying from itself returns early, and a null source throws
        /// NullReferenceException on the Name read.
        /// </summary>
        public virtual void RefreshFromInstance(ICategoryReadOnly sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
            {
                return;
            }
            this.Name = sourceInstance.Name;
        }

        /// <summary>
        /// Deserialization runs no constructors or field initializers, so the lock is created here.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            if (_locker == null) _locker = new object();
        }
        #endregion
    }
}
