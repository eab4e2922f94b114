namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Kind of a library category. The names used by different parts of the program stand for these kinds.
    /// </summary>
    public enum CategoryType
    {
        Folder = 1,
        Container = Folder,
        CategoryFolder = Folder,
        PlaylistFolder = Folder,
        SystemFilterFolder = Folder,
        Playlist = 2,
        PlaylistCategory = Playlist,
        Library = Playlist,
        Filter = 3,
        SystemFilter = Filter,
        SmartFilter = Filter,
        SystemFilterCategory = Filter,
        GroupedFilter = 4,
        GroupedFilterCategory = GroupedFilter,
        Dynamic = GroupedFilter,
        Action = 5,
        ActionCategory = Action,
        CustomFilter = 6
    }
}
