/*
 * Read-only clockwheel view: identifier, name and line items as IClockwheelLineItemReadOnly.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IClockwheelReadOnly
    {
        Guid ClockwheelId { get; }
        string Name { get; }
        IEnumerable<IClockwheelLineItemReadOnly> LineItems { get;  }
    }
}
