namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Playlist folder node that can create playlists and subfolders.
    /// </summary>
    public interface IPlaylistCategoryFolderTreeNode : ICategoryTreeNode
    {
        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Thrown when database is locked</exception>
        ICategoryTreeNodeModifiable CreatePlaylist(string name);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Thrown when database is locked</exception>
        IPlaylistCategoryFolderTreeNodeModifiable CreateFolder(string name);
    }
}
