/*
 * Folder node in the category tree that creates custom filter children and nested folders.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICustomFilterCategoryFolderTreeNode : ICategoryTreeNode
    {
        ICustomFilterCategoryTreeNodeModifiable CreateCustomFilter(string name);

        ICustomFilterCategoryFolderTreeNodeModifiable CreateFolder(string name);
    }
}
