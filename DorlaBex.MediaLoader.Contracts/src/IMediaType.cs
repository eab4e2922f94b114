/*
 * Editable media type: fixed identifier, with a settable name and code.
 */
using System;
namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaType
    {
        Guid MediaTypeId { get; }
        string TypeName { get; set; }
        string TypeCode { get; set; }
        bool IsModifiable { get; }
    }
}
