namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Names of the categories used to group playlists, filters and actions.
    /// </summary>
    public static class CategoryNames
    {
        /// <summary>
        /// Playlists category.
        /// </summary>
        public const string Playlists = "Playlists";

        /// <summary>
        /// Shared playlists category.
        /// </summary>
        public const string SharedPlaylists = "Shared Playlists";

        /// <summary>
        /// System filters category.
        /// </summary>
        public const string SystemFilters = "Filters";

        /// <summary>
        /// Custom filters category.
        /// </summary>
        public const string CustomFilters = "Custom Filters";

        /// <summary>
        /// Grouped filters category.
        /// </summary>
        public const string GroupedFilters = "Grouped Filters";

        /// <summary>
        /// Actions category.
        /// </summary>
        public const string Actions = "Actions";

        /// <summary>
        /// Station playlists category.
        /// </summary>
        public const string StationPlaylists = "Station Playlists";
    }
}
