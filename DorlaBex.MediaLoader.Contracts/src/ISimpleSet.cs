using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A set that can only be read, added to, removed from and cleared.
    /// </summary>
    public interface ISimpleSet<TType>
    {
        IEnumerable<TType> Items { get; }

        void Add(TType item);

        bool Remove(TType item);

        void Clear();
    }
}
