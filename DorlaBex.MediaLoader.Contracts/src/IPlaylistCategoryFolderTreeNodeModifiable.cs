namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A playlist folder the user may rename or delete.
    /// </summary>
    public interface IPlaylistCategoryFolderTreeNodeModifiable : IPlaylistCategoryFolderTreeNode, ICategoryTreeNodeModifiable
    {
    }
}
