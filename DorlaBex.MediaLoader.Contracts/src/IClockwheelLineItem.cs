/*
 * Editable clockwheel line item; the identifier is fixed, while the category, rule and selection
 * logic are settable.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IClockwheelLineItem
    {
        Guid ClockwheelLineItemId {get;}
        ICategoryReadOnly Category { get; set; }
        ISeparationRule SeparationRule { get; set; }
        SelectionLogicType SelectionLogicType { get; set; }
    }
}
