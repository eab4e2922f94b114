namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A custom filter folder the user may rename or delete.
    /// </summary>
    public interface ICustomFilterCategoryFolderTreeNodeModifiable : ICustomFilterCategoryFolderTreeNode, ICategoryTreeNodeModifiable
    {
    }
}
