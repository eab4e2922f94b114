/*
 * Custom filter node that can be renamed, deleted and list items, and can create child filters.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICustomFilterCategoryTreeNodeModifiable : ICategoryTreeNodeModifiableWithMediaItems
    {
        ICustomFilterCategoryTreeNodeModifiable CreateCustomFilter(string name);
    }
}
