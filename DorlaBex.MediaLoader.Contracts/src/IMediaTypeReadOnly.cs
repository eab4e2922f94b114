/*
 * Read-only media type with name and code, comparable for sorting.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaTypeReadOnly : IComparable
    {
        Guid MediaTypeId { get; }
        string TypeName { get; }
        string TypeCode { get; }
        bool IsModifiable { get; }
    }
}
