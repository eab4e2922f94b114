/*
 * Read-only counterpart of IClockwheelLineItem, exposing the rule as ISeparationRuleReadOnly
 * instead of ISeparationRule.
 */
using System;
namespace DorlaBex.MediaLoader.Contracts
{
    public interface IClockwheelLineItemReadOnly
    {
        Guid ClockwheelLineItemId { get; }
        ICategoryReadOnly Category { get; }
        ISeparationRuleReadOnly SeparationRule { get; }
        SelectionLogicType SelectionLogicType { get; }
    }
}
