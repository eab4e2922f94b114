/*
 * Models a media type with a Guid id, a code constrained to 3 characters and a name constrained to
 * 100. Editability comes from the library reference id: a value above zero allows edits, while
 * zero or less makes the code and name setters throw NotSupportedException. Equality and hashing
 * follow the Guid, and any IMediaType with the same non-empty id is equal. An instance built from
 * a read-only interface also throws on any change notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract()]
    public class MediaType : INotifyPropertyChanged, IMediaType
    {
        #region Constructor
        public MediaType()
        {
            this._mediaTypeId = Guid.NewGuid();
        }

        public MediaType(Guid mediaTypeId)
        {
            this._mediaTypeId = mediaTypeId;
        }

        public MediaType(Guid mediaTypeId, string mediaTypeCode, string mediaTypeName, long mediaLibraryReferenceId)
            : this(mediaTypeId)
        {
            this._typeCode = mediaTypeCode.TrimConstrainStringLength(3);
            this._mediaLibraryReferenceId = mediaLibraryReferenceId;
            // When the name is null or empty, the mediaTypeCode argument as passed, not the
            // constrained value kept in _typeCode, becomes the name.
            if (String.IsNullOrEmpty(mediaTypeName))
            {
                this._typeName = mediaTypeCode;
            }
            else
            {
                this._typeName = mediaTypeName.TrimConstrainStringLength(100);
            }
        }

        public MediaType(IMediaTypeReadOnly mediaTypeReadOnly)
            : this()
        {
            this._mediaTypeId = mediaTypeReadOnly.MediaTypeId;
            this._typeCode = mediaTypeReadOnly.TypeCode.TrimConstrainStringLength(3);
            this._typeName = mediaTypeReadOnly.TypeName;
            // The reference id is only a flag here, 1 when the source is modifiable and 0
            // otherwise, so IsModifiable on this copy matches the source.
            this._mediaLibraryReferenceId = mediaTypeReadOnly.IsModifiable ? 1 : 0;
            // The setters store the new value before calling RaisePropertyChanged, so if that call
            // reaches this handler, the value has already changed by the time the exception is
            // thrown.
            this.PropertyChanged += (s, e) =>
            {
                throw new InvalidOperationException("Not able to modify MediaType created from Read-Only interface");
            };
        }
        #endregion

        #region Events

        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion

		public override bool Equals(object obj)
        {
            bool result = false;
            if (System.Object.ReferenceEquals(this, obj))
            {
                result = true;
            }
            else if (obj == null)
            {
                result = false;
            }
            else if (this.MediaTypeId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                // Any IMediaType implementation with the same non-empty id counts as equal, which
                // fits the Guid-based hash code.
                IMediaType mediaType = obj as IMediaType;
                if (mediaType != null && this.MediaTypeId == mediaType.MediaTypeId)

                {
                    result = true;
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            if (this.MediaTypeId != Guid.Empty)
            {
                return this.MediaTypeId.GetHashCode();
            }
            return base.GetHashCode();
        }
        #region Fields
        private Guid _mediaTypeId;
        private string _typeName;
        private string _typeCode;
        private long _mediaLibraryReferenceId;
        #endregion
        #region Properties
        public override string ToString()
        {
            // TypeName is null after the parameterless or Guid-only constructors, so this can
            // return null.
            return TypeName;
        }

        [DataMember()]
        public virtual Guid MediaTypeId
        {
            get { return this._mediaTypeId; }
            set { this._mediaTypeId = value; }
        }

        [DataMember()]
        public virtual string TypeName
        {
            get { return this._typeName; }
            set
            {
                // The editability check runs before the comparison, so even assigning the current
                // value throws on a non-modifiable type.
                if (!this.IsModifiable)
                {
                    throw new NotSupportedException("MediaType not modifiable");
                }
                if (this._typeName != value)
                {
                    this._typeName = value.TrimConstrainStringLength(100);
                    this.RaisePropertyChanged(this.PropertyChanged, () => TypeName);
                }
            }
        }

        [DataMember()]
        public virtual string TypeCode
        {
            get { return this._typeCode; }
            set
            {
                if (!this.IsModifiable)
                {
                    throw new NotSupportedException("MediaType not modifiable");
                }
                if (this._typeCode != value)
                {
                    // Stored through TrimConstrainStringLength with a limit of 3, the same limit
                    // the constructors apply.
                    this._typeCode = value.TrimConstrainStringLength(3);
                    this.RaisePropertyChanged(this.PropertyChanged, () => TypeCode);
                }
            }
        }

        public virtual bool IsModifiable
        {
            get
            {
                return (this.MediaLibraryReferenceId > 0);
            }
        }

        #region Model base class
        public virtual long MediaLibraryReferenceId
        {
            get { return this._mediaLibraryReferenceId; }
            set { this._mediaLibraryReferenceId = value; }
        }
        #endregion
        #endregion
    }

}
