/*
 * Holds one named rule made of four repeat-limit intervals (album, artist, title, track) tied to a
 * station reference, serialized as a data contract and reporting edits through PropertyChanged.
 * Identity is the SeparationRuleId GUID: Equals and GetHashCode use it once it is non-empty and
 * fall back to reference identity while it is Guid.Empty. The limit setters raise a change only
 * when the value differs. The Name setter also asks SeparationRuleCanEditValidator, through
 * CanEdit and CanRename with the current name, whether the rename is allowed. Refresh copies
 * another rule's limits and name through these same setters, so it gets their notifications and
 * checks.
 */
namespace MediaLoader.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;
    
    using DorlaBex.MediaLoader.Contracts;
    using MediaLoader.Model.Policies;
    
    /// <summary>
    /// The separation rule class.
    /// </summary>
    [DataContract]
    public class SeparationRule : ISeparationRule, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; it is null until the first handler is added.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        private System.Guid _separationRuleId;

        private string _name;

        private TimeSpan _albumRepeatLimit;
        private TimeSpan _artistRepeatLimit;
        private TimeSpan _titleRepeatLimit;
        private TimeSpan _trackRepeatLimit;
        
        private Int64 _stationReferenceId;

        /// <summary>
        /// Default limits are 60 minutes for album, 120 for artist and 240 for both title and
        /// track; SeparationRuleId stays Guid.Empty until it is assigned.
        /// </summary>
        public SeparationRule()
        {
            _albumRepeatLimit = TimeSpan.FromMinutes(60);
            _artistRepeatLimit = TimeSpan.FromMinutes(120);
            _titleRepeatLimit = TimeSpan.FromMinutes(240);
            _trackRepeatLimit = TimeSpan.FromMinutes(240);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the default limits apply before the station
        /// reference is stored.
        /// </summary>
        public SeparationRule(Int64 stationReferenceId) : this()
        {
            _stationReferenceId = stationReferenceId;
        }

        /// <summary>
        /// Event that is fired when any public property on this instance is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler assumed;

                // Lock-free subscribe: builds the combined delegate from the value last read, and
                // CompareExchange installs it only if the field still holds that value; otherwise
                // the loop retries with the delegate another thread just stored, so no concurrent
                // add is lost.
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

                // Same compare-and-swap retry as add, using Delegate.Remove instead.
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
                // Any ISeparationRule with the same id counts as equal, not only a SeparationRule
                // instance.
                ISeparationRule priority = obj as ISeparationRule;

                if (priority != null && SeparationRuleId == priority.SeparationRuleId)
                {
                    retVal = true;
                }
            }
            
            return retVal;
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal non-empty ids give equal hashes, and an empty id falls back to
            // the per-object hash.
            if (SeparationRuleId != Guid.Empty)
            {
                return SeparationRuleId.GetHashCode();
            }

            return base.GetHashCode();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets SeparationRuleId.
        /// </summary>
        [DataMember(Name = "SeparationRuleId")]
        public virtual Guid SeparationRuleId
        {
            get { return _separationRuleId; }
            // Assigning the id raises no PropertyChanged.
            set
            {
                _separationRuleId = value;
            }
        }

        /// <summary>
        /// Gets the name of the separation rule.
        /// </summary>
        [DataMember(IsRequired = true)]
		public virtual String Name
		{
			get { return this._name; }

			set
			{
				// An unchanged value returns before the permission check, so re-setting the
				// current name never throws even when renaming is blocked.
				if (this._name != value)
				{
					// Both checks pass the current name, not the new one, to the validator, so the
					// rule's present name decides whether it may be renamed.
					if (this.CanEdit() && this.CanRename())		
					{
						// The stored name is cut to 50 characters; the comparison above uses the
						// untrimmed value, so a long value that trims to the current name still
						// notifies.
						this._name = value.TrimConstrainStringLength(50);
						this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.Name);
					}
					else
					{
						throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "The Name property is readonly for: {0}", this._name));
					}
				}
			}
		}

        /// <summary>
        /// Gets the Album Repeat Limit.
        /// </summary>
        [DataMember(IsRequired = true)]
		public virtual TimeSpan AlbumRepeatLimit
		{
			get { return this._albumRepeatLimit; }

			set
			{
				if (this._albumRepeatLimit != value)
				{
					this._albumRepeatLimit = value;
					this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.AlbumRepeatLimit);
				}
			}
		}

        /// <summary>
        /// Gets the Artist Repeat Limit.
        /// </summary>
        [DataMember(IsRequired = true)]
		public virtual TimeSpan ArtistRepeatLimit
		{
			get { return this._artistRepeatLimit; }

			set
			{
				if (this._artistRepeatLimit != value)
				{
					this._artistRepeatLimit = value;
					this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.ArtistRepeatLimit);
				}
			}
		}

        /// <summary>
        /// Gets the Title Repeat Limit.
        /// </summary>
        [DataMember(IsRequired = true)]
		public virtual TimeSpan TitleRepeatLimit
		{
			get { return this._titleRepeatLimit; }

			set
			{
				if (this._titleRepeatLimit != value)
				{
					this._titleRepeatLimit = value;
					this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.TitleRepeatLimit);
				}
			}
		}

        /// <summary>
        /// Gets the Track Repeat Limit.
        /// </summary>
        [DataMember(IsRequired = true)]
		public virtual TimeSpan TrackRepeatLimit
		{
			get { return this._trackRepeatLimit; }

			set
			{
				if (this._trackRepeatLimit != value)
				{
					this._trackRepeatLimit = value;
					this.RaisePropertyChanged(this.PropertyChangedEvent, () => this.TrackRepeatLimit);
				}
			}
		}
        
        /// <summary>
        /// Property StationReferenceId
        /// </summary>
        public virtual Int64 StationReferenceId
        {
            get { return _stationReferenceId; }
            // Neither this setter nor the id's raises PropertyChanged, and this property has no
            // DataMember attribute, so the data contract does not carry it.
            set
            {
                _stationReferenceId = value;
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Copies the four limits and then the name; the id and station reference are not copied.
        /// Because Name goes last, a rename refused by the validator throws after the limits have
        /// already been overwritten. A null argument throws NullReferenceException on the first
        /// read.
        /// </summary>
        public virtual void Refresh(SeparationRule separationRule)
        {
            AlbumRepeatLimit   = separationRule.AlbumRepeatLimit;   
            ArtistRepeatLimit  = separationRule.ArtistRepeatLimit;  
            TrackRepeatLimit   = separationRule.TrackRepeatLimit;   
            TitleRepeatLimit   = separationRule.TitleRepeatLimit;   
            Name               = separationRule.Name;
        }
        
        /// <summary>
        /// Each permission method hands the current Name to SeparationRuleCanEditValidator and
        /// returns its answer unchanged.
        /// </summary>
        public virtual bool CanEdit()
        {
            return SeparationRuleCanEditValidator.CanEdit(Name);
        }

        public virtual bool CanRename()
        {
            return SeparationRuleCanEditValidator.CanRename(Name);
        }

        public virtual bool CanRemove()
        {
            return SeparationRuleCanEditValidator.CanRemove(Name);
        }

        #endregion
    }
}
