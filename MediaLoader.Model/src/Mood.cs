namespace MediaLoader.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;

    using DorlaBex.MediaLoader.Contracts;
    
    /// <summary>
    /// The Mood class.
    /// </summary>
    public class Mood : IMood, INotifyPropertyChanged
    {
        private PropertyChangedEventHandler PropertyChangedEvent;

        private static PropertyChangedEventHandler StaticPropertyChangedEvent;

        private System.Guid _moodId;

        private string _name;

        private Int64 _mediaLibraryReferenceId;

        /// <summary>
        /// Event that is fired when any public property on this instance is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, updated, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler assumed;

                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, updated, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Every instance starts with a fresh id, so MoodId is never empty unless a constructor
        /// passes Guid.Empty.
        /// </summary>
        public Mood()
        {
            this._moodId = Guid.NewGuid();
        }

        /// <summary>
        /// Constructor for MoodStation
        /// </summary>
        /// <param name="moodName">Mood Name.</param>
        /// <param name="isModifiable">Modifiable.</param>
        public Mood(String moodName, Boolean isModifiable)            
            : this(moodName, Convert.ToInt64(isModifiable)) 
        { }

        /// <summary>
        /// The Boolean overload arrives here with true as id 1 and false as 0, so IsModifiable
        /// follows that flag.
        /// </summary>
        public Mood(String moodName, Int64 mediaLibraryReferenceId)
            : this()
        {
            // Names are stored trimmed and limited to 100 characters.
            _name = moodName.TrimConstrainStringLength(100);
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
        }

        /// <summary>
        /// Constructor for Edit Station
        /// </summary>
        /// <param name="moodId">moodId.</param>
        /// <param name="moodName">Mood Name.</param>
        public Mood(Guid moodId, String moodName)
            : this()
        {
            // This overwrites the generated id. The library reference stays 0, so IsModifiable is
            // false.
            _moodId = moodId;
            _name = moodName.TrimConstrainStringLength(100);
        }

        public Mood(Guid moodId, String moodName, Int64 mediaLibraryId)
            : this(moodId, moodName)
        {
            _mediaLibraryReferenceId = mediaLibraryId;
        }

        /// <summary>
        /// Constructor for Adding/Removing Read Only Mood as Mood.
        /// </summary>
        /// <param name="moodReadOnly">Mood.</param>
        public Mood(IMoodReadOnly moodReadOnly)
            : this()
        {
            _moodId                     = moodReadOnly.MoodId;
            _name                       = moodReadOnly.Name.TrimConstrainStringLength(100);
            // The source's flag becomes reference id 1 or 0, so IsModifiable reports the same
            // value as the source.
            _mediaLibraryReferenceId    = moodReadOnly.IsModifiable ? 1 : 0;

            // The handler is subscribed after the fields are assigned, so construction is
            // unaffected. Any later change notification from this instance throws
            // InvalidOperationException.
            PropertyChanged += (s, e) => { throw new InvalidOperationException("Not able to modify Mood created from Read-Only interface"); };
        }

        #region Equals methods and special operator overloads.

        /// <summary>
        /// Checks for equality between this instance and <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if equal; false if not.</returns>
        public virtual bool Equals(Mood obj)
        {
            bool retVal = false;

            if (Object.ReferenceEquals(this, obj))
            {
                retVal = true;
            }
            else if (obj == null)
            {
                retVal = false;
            }
            else if (MoodId == Guid.Empty)
            {
                // A mood with an empty id equals only the same instance.
                retVal = false;
            }
            else
            {
                IMood imood = obj as IMood;
                
                if (obj != null && MoodId == imood.MoodId)
                {
                    retVal = true;
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Checks for equality between this instance and <paramref name="obj"/>
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if equal; false if not.</returns>
        public override bool Equals(object obj)
        {
            Boolean retVal = false;
            // Only Mood instances can be equal. Another IMood implementation with the same id is
            // not.
            Mood candidate = obj as Mood;
            retVal = candidate != null ? this.Equals(candidate) : retVal;
            return retVal;
        }

        /// <summary>
        /// The GetHashCode function
        /// </summary>
        /// <returns>MoodId.GetHashCode().</returns>
        public override int GetHashCode()
        {
            // The hash follows Equals: it is id-based, or reference-based when the id is empty.
            if (MoodId != Guid.Empty)
            {
                return MoodId.GetHashCode();
            }

            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Property Id
        /// </summary>
        public virtual System.Guid MoodId
        {
            // There is no setter, so the id that equality and hashing rely on stays fixed after
            // construction.
            get { return _moodId; }
        }

        /// <summary>
        /// Property Name
        /// </summary>
		public virtual String Name
		{
			get { return this._name; }

			set
			{
                if (!this.IsModifiable)
                {
                    throw new NotSupportedException("Mood not modifiable");
                }

				// Assigning an unchanged value raises no event.
				if (this._name != value)
				{
                    this._name = value.TrimConstrainStringLength(100);
                    this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.Name);
				}
			}
		}

        /// <summary>
        /// Gets a value indicating whether this library is modifiable.
        /// </summary>
        public virtual Boolean IsModifiable
        {
            get
            {
                // Any positive library id counts as modifiable. Zero and negative ids do not.
                return MediaLibraryReferenceId > 0;
            }
        }

        /// <summary>
        /// Gets the referenced library id, if any. Default library Id is 0.
        /// </summary>
        public virtual Int64 MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
        }
    }
}
