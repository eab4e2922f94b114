/*
 * Read-only view of a separation rule: the same four repeat-limit intervals and name, but with
 * protected setters, so outside code can change values only through RefreshFromInstance. Each
 * limit and the name are read and written under a private lock. Writes go through a helper created
 * by CreatePropertyChangedHelper, which is told through CheckDirty whether the value actually
 * differs. The constructor applies the same 60/120/240/240-minute defaults as the editable rule,
 * but through these setters. No member of this class assigns the id or the station reference, so
 * they keep Guid.Empty and 0. Equality therefore falls back to reference identity.
 */
namespace MediaLoader.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;
    
    using DorlaBex.MediaLoader.Contracts;
    using MediaLoader.Model.Policies;

    /// <summary>
    /// The separation rule read only class.
    /// </summary>
    public class SeparationRuleReadOnly : ISeparationRuleReadOnly, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged, maintained by the compare-and-swap loops below.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// No member of this class writes this field, so it stays Guid.Empty.
        /// </summary>
        private System.Guid _separationRuleId;

        private string _name;

        private TimeSpan _albumRepeatLimit;
        private TimeSpan _artistRepeatLimit;
        private TimeSpan _titleRepeatLimit;
        private TimeSpan _trackRepeatLimit;

        private Int64 _stationReferenceId;

        /// <summary>
        /// Event that is fired when any public property on this instance is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            // Subscribes without a lock: combines onto the delegate last read and retries whenever
            // CompareExchange finds that another thread changed the field first.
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

            // Unsubscribes with the same retry loop, using Delegate.Remove.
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
        
        #region Equals methods and special operator overloads.

        /// <summary>
        /// Checks for equality between this instance and <paramref name="obj"/>. Standard .NET equality check.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if equal; false if not.</returns>
        public override bool Equals(object obj)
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
            else if (SeparationRuleId == Guid.Empty)
            {
                retVal = false;
            }
            else
            {
                // Matches any ISeparationRuleReadOnly with the same non-empty id, whatever its
                // concrete type.
                ISeparationRuleReadOnly priority = obj as ISeparationRuleReadOnly;

                if (priority != null && SeparationRuleId == priority.SeparationRuleId)
                {
                    retVal = true;
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Consistent with Equals: equal non-empty ids hash alike, otherwise the per-object hash is
        /// used.
        /// </summary>
        public override int GetHashCode()
        {
            if (SeparationRuleId != Guid.Empty)
            {
                return SeparationRuleId.GetHashCode();
            }

            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Guards the name and the four limits; field initializers run before the constructor body,
        /// so the lock exists when the constructor calls the setters.
        /// </summary>
        private Object _locker = new Object();

        /// <summary>
        /// Uses the setters rather than the fields, so construction runs through the
        /// lock-and-helper path for each default.
        /// </summary>
        public SeparationRuleReadOnly()
        {
            AlbumRepeatLimit = TimeSpan.FromMinutes(60);
            ArtistRepeatLimit = TimeSpan.FromMinutes(120);
            TitleRepeatLimit = TimeSpan.FromMinutes(240);
            TrackRepeatLimit = TimeSpan.FromMinutes(240);
        }

        #region Properties

        /// <summary>
        /// Gets SeparationRuleId.
        /// </summary>
        public virtual Guid SeparationRuleId
        {
            get { return _separationRuleId; }
        }

        /// <summary>
        /// Gets the name of the separation rule.
        /// </summary>
        public virtual String Name
		{
			// The getter takes the same lock as the setter, so a read never overlaps a write of
			// this field.
			get { lock (_locker) { return this._name; } }

            protected set
            {
                // The helper is created before the lock is taken, and the using block ends after
                // the lock is released, so its disposal runs outside the lock.
                using (var helper = this.CreatePropertyChangedHelper(this.PropertyChangedEvent, () => this.Name))
                {
                    lock (_locker)
                    {
                        // The field is written only when CheckDirty is given true, that is when
                        // the value differs; unlike the editable rule, this setter neither trims
                        // the name nor asks the validator.
                        if (helper.CheckDirty(this._name != value))
                        {
                            this._name = value;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Gets the Album Repeat Limit.
        /// </summary>
		public virtual TimeSpan AlbumRepeatLimit
		{
			get { lock (_locker) { return this._albumRepeatLimit; } }

            // The four limit setters follow the same pattern as Name: helper outside the lock, a
            // locked comparison and a write only on change.
            protected set
            {
                using (var helper = this.CreatePropertyChangedHelper(this.PropertyChangedEvent, () => this.AlbumRepeatLimit))
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(this._albumRepeatLimit != value))
                        {
                            this._albumRepeatLimit = value;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Gets the Artist Repeat Limit.
        /// </summary>
		public virtual TimeSpan ArtistRepeatLimit
		{
			get { lock (_locker) { return this._artistRepeatLimit; } }

			protected set
            {
                using (var helper = this.CreatePropertyChangedHelper(this.PropertyChangedEvent, () => this.ArtistRepeatLimit))
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(this._artistRepeatLimit != value))
                        {
                            this._artistRepeatLimit = value;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Gets the Title Repeat Limit.
        /// </summary>
		public virtual TimeSpan TitleRepeatLimit
		{
			get { lock (_locker) { return this._titleRepeatLimit; } }

			protected set
            {
                using (var helper = this.CreatePropertyChangedHelper(this.PropertyChangedEvent, () => this.TitleRepeatLimit))
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(this._titleRepeatLimit != value))
                        {
                            this._titleRepeatLimit = value;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Gets the Track Repeat Limit.
        /// </summary>
		public virtual TimeSpan TrackRepeatLimit
		{
			get { lock (_locker) { return this._trackRepeatLimit; } }

			protected set
            {
                using (var helper = this.CreatePropertyChangedHelper(this.PropertyChangedEvent, () => this.TrackRepeatLimit))
                {
                    lock (_locker)
                    {
                        if (helper.CheckDirty(this._trackRepeatLimit != value))
                        {
                            this._trackRepeatLimit = value;
                        }
                    }
                }
            }
		}
        
        /// <summary>
        /// Property StationReferenceId
        /// </summary>
        public virtual Int64 StationReferenceId
        {
            // Getter only, with no lock; nothing in this class assigns it, so it reads 0.
            get { return _stationReferenceId; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies name and limits from any ISeparationRuleReadOnly through the protected setters;
        /// the id and station reference are not copied. Each property takes the lock separately, so
        /// a concurrent reader may see some values already copied and others not yet. A null source
        /// throws NullReferenceException on the first read.
        /// </summary>
        public virtual void RefreshFromInstance(ISeparationRuleReadOnly sourceInstance)
        {
            // Copying from itself would only rewrite the same values, so it returns at once.
            if (Object.ReferenceEquals(this, sourceInstance))
            {
                return;
            }

            this.Name               = sourceInstance.Name;
            this.AlbumRepeatLimit   = sourceInstance.AlbumRepeatLimit;
            this.ArtistRepeatLimit  = sourceInstance.ArtistRepeatLimit;
            this.TitleRepeatLimit   = sourceInstance.TitleRepeatLimit;
            this.TrackRepeatLimit   = sourceInstance.TrackRepeatLimit;
        }

        /// <summary>
        /// Passes the current Name to SeparationRuleCanEditValidator and returns its answer; this
        /// class offers no rename or remove checks.
        /// </summary>
        public virtual bool CanEdit()
        {
            return SeparationRuleCanEditValidator.CanEdit(Name);
        }
        #endregion

    }
}
