/*
 * Holds one playblock line item: its category, its separation rule and its selection logic. All
 * three are behind a single lock. RefreshFromInstance updates each of the three in turn, and each
 * has its own property-change helper.
 */
using System;
using System.ComponentModel;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Read-only line item of a playblock. Refreshing copies the source's values into this
    /// instance, so references held elsewhere stay valid.
    /// </summary>
    internal sealed class ClockwheelLineItemReadOnly : IClockwheelLineItemReadOnly, INotifyPropertyChanged
    {
        /// <summary>
        /// Guards the three mutable fields; the getters take it too, so readers never see a
        /// half-written field.
        /// </summary>
        private readonly object _locker = new object();
        private ICategoryReadOnly _category;
        private ISeparationRuleReadOnly _separationRule;
        private SelectionLogicType _selectionLogicType;

        public ClockwheelLineItemReadOnly(Guid clockwheelLineItemId, ICategoryReadOnly category, ISeparationRuleReadOnly separationRule, SelectionLogicType selectionLogicType)
        {
            ClockwheelLineItemId = clockwheelLineItemId;
            _category = category;
            _separationRule = separationRule;
            _selectionLogicType = selectionLogicType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid ClockwheelLineItemId { get; private set; }

        public ICategoryReadOnly Category
        {
            get { lock (_locker) { return _category; } }
        }

        public ISeparationRuleReadOnly SeparationRule
        {
            get { lock (_locker) { return _separationRule; } }
        }

        public SelectionLogicType SelectionLogicType
        {
            get { lock (_locker) { return _selectionLogicType; } }
        }

        public void RefreshFromInstance(IClockwheelLineItemReadOnly sourceInstance)
        {
            // Each property is updated in its own block and lock. A reader running during the
            // refresh may see the new category together with the old rule.
            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => Category))
            {
                lock (_locker)
                {
                    // The comparison is by reference, so a distinct but equal category object
                    // still counts as a change and replaces the old one.
                    if (helper.CheckDirty(!ReferenceEquals(_category, sourceInstance.Category)))
                    {
                        _category = sourceInstance.Category;
                    }
                }
            }

            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => SeparationRule))
            {
                lock (_locker)
                {
                    // Like the category, the rule is compared by reference rather than by value.
                    if (helper.CheckDirty(!ReferenceEquals(_separationRule, sourceInstance.SeparationRule)))
                    {
                        _separationRule = sourceInstance.SeparationRule;
                    }
                }
            }

            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => SelectionLogicType))
            {
                lock (_locker)
                {
                    // An enum, so the comparison is by value.
                    if (helper.CheckDirty(_selectionLogicType != sourceInstance.SelectionLogicType))
                    {
                        _selectionLogicType = sourceInstance.SelectionLogicType;
                    }
                }
            }
        }
    }
}
