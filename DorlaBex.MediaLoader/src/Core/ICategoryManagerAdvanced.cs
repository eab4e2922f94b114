/*
 * Internal category management extending ICategoryManager with creating playlists, custom filters
 * and folders under a parent category, plus renaming and deleting categories.
 */
namespace DorlaBex.MediaLoader.Core
{
    # region Using Directives

    using DorlaBex.MediaLoader.Contracts;

    using ICategoryManager = DorlaBex.MediaLoader.Contracts.ICategoryManager;

    # endregion

    internal interface ICategoryManagerAdvanced : ICategoryManager
    {
        # region Public Methods and Operators

        IPlaylistCategory CreatePlaylist(string categoryName, ICategoryReadOnly parent);

        ICustomFilterCategory CreateCustomFilter(string categoryName, ICategoryReadOnly parent);

        ICategoryReadOnly CreateFolder(string categoryName, ICategoryReadOnly parent);

        /// <summary>
        /// Lets callers test a proposed name before calling RenameCategory.
        /// </summary>
        bool CanRenameCategory(ICategoryReadOnly category, string proposedName);

        void RenameCategory(ICategoryReadOnly category, string newName);

        void DeleteCategory(ICategoryReadOnly category);

        # endregion
    }
}
