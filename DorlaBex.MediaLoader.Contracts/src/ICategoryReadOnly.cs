/*
 * Read-only category view: identifier, type, display name and a modifiability flag.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICategoryReadOnly
    {
        Guid CategoryId { get; }
        CategoryType CategoryType { get; }
        string Name { get; }
        bool IsModifiable { get; }
    }
}
