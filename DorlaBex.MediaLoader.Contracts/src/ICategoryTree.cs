/*
 * Read-only category tree, offered as its root nodes and as a separate node sequence.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICategoryTree
    {
        IEnumerable<ICategoryTreeNode> RootNodes { get; }
        IEnumerable<ICategoryTreeNode> TreeNodes { get; }
    }
}
