/*
 * Non-generic base for grouped filter categories, exposing the group-by value type and a Changed
 * event.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IGroupedFilterCategory
    {
        Type GroupByValueType { get; }

        event EventHandler Changed;
    }
}
