/*
 * Read-only genre, comparable, so lists of genres can be sorted.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IGenreReadOnly : IComparable
    {
        Guid GenreId { get; }
        string Name { get; }
        bool IsModifiable { get; }
    }
}
