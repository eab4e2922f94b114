/*
 * Holds one clockwheel entry: a category, a separation rule and a selection logic type, keyed by a
 * Guid and tied to a station reference. Identity comes from the Guid. Equals and GetHashCode
 * follow it while it is non-empty and fall back to reference identity while it is Guid.Empty. The
 * category, separation rule and selection logic setters raise PropertyChanged only when the stored
 * value changes. The id, station reference and position setters raise nothing.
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
    public class ClockwheelLineItem : INotifyPropertyChanged, IClockwheelLineItem
    {
        #region Constructor
        /// <summary>
        /// This constructor is here because it needs to be called by MediaLibraryManager, should convert it internal, but then it needs to ba an interlan EF Object
        /// </summary>
        public ClockwheelLineItem()
        {
            // New instances start at station reference 1; the field is not a data member, so a
            // deserialized instance gets no value from here.
            _stationReferenceId = 1L;
        }
        #endregion

        public override bool Equals(object obj)
        {
            bool result = false;
            if (object.ReferenceEquals(this, obj))
            {
                result = true;
            }
            else if (obj == null)
            {
                // (2) if other is null, result = false
                result = false;
            }
            else if (this.ClockwheelLineItemId == Guid.Empty)
            {
                // (3) if this.Id is 0, result = false
                result = false;
            }
            else
            {
                // We assume that the Id is unique, otherwise we're in trouble.
                ClockwheelLineItem userGroup = obj as ClockwheelLineItem;
                // Only another ClockwheelLineItem can match; an object of a different type that
                // implements the same interface and has the same id compares unequal.
                if (userGroup != null && this.ClockwheelLineItemId == userGroup.ClockwheelLineItemId)
                {
                    result = true;
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Assigning ClockwheelLineItemId switches the hash from the reference-based one to the
            // Guid's, so set it before the item goes into a hashed collection.
            if (this.ClockwheelLineItemId != Guid.Empty)
            {
                // We assume that the Id is unique, otherwise we're in trouble.
                return this.ClockwheelLineItemId.GetHashCode();
            }
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return "Playblock item";
        }
        #region Fields
        [DataMember(Name="ClockwheelLineItemId")]     private Guid _clockwheelLineItemId;
        [DataMember(Name="Category")]  private CategoryReadOnly _category;
        [DataMember(Name="SeparationRule")]    private SeparationRule _separationRule;
        [DataMember(Name="SelectionLogicType")]  private SelectionLogicType _selectionLogicType;
        private long _stationReferenceId;
        #endregion

        #region Event Handling
        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties

        public virtual Guid ClockwheelLineItemId
        {
            get { return this._clockwheelLineItemId; } 
            set { this._clockwheelLineItemId = value; }
        }

        public virtual ICategoryReadOnly Category
        {
            get { return this._category; }
            set
            {
                // Any ICategoryReadOnly that is not a CategoryReadOnly is stored as null, and
                // because the comparison uses the cast result, assigning such a value again while
                // the field is already null raises no event.
                if (!ReferenceEquals(this._category, (value as CategoryReadOnly)))
                {
                    this._category = value as CategoryReadOnly;
                    this.RaisePropertyChanged(PropertyChanged, () => Category);
                }
            }
        }
        public virtual ISeparationRule SeparationRule
        {
            get { return this._separationRule; }
            set
            {
                // Here the comparison uses the uncast value, so an ISeparationRule of another type
                // always passes the check, is stored as null and raises the event on each
                // assignment.
                if (!ReferenceEquals(this._separationRule, value))
                {
                    this._separationRule = value as SeparationRule;
                    this.RaisePropertyChanged(PropertyChanged, () => SeparationRule);
                }
            }

        }        

        public virtual SelectionLogicType SelectionLogicType
        {
            get { return this._selectionLogicType; }
            set
            {
                if (this._selectionLogicType != value)
                {
                    this._selectionLogicType = value;
                    this.RaisePropertyChanged(PropertyChanged, () => SelectionLogicType);
                }
            }
        }

        public virtual long StationReferenceId
        {
            get { return this._stationReferenceId; }
            set { this._stationReferenceId = value; }
        }


        /// <summary>
        /// Settable only inside this assembly, and not part of the data contract.
        /// </summary>
        public virtual int Position { get; internal set; }
        #endregion
    }
}
