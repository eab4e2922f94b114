/*
 * Read-only mood, comparable, so lists of moods can be sorted.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMoodReadOnly : IComparable
    {
        Guid MoodId { get; }
        string Name { get; }
        bool IsModifiable { get; }
    }
}
