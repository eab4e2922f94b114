using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Creates and removes line items; a change the wheel rules reject throws RuleFailedException.
    /// </summary>
    public interface IClockwheelLineItemManager
    {
        IEnumerable<IClockwheelLineItem> ClockwheelLineItems { get; }

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to add the item due to a wheel validation issue</exception>
        IClockwheelLineItem Create(ICategoryReadOnly category, SelectionLogicType selectionLogicType, ISeparationRule separationRuleInfo);
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Unable to remove the item due to a wheel validation issue</exception>
        void Remove(IClockwheelLineItem clockwheelLineItem);
    }
}
