namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary> a container for constants used in view models </summary>
    internal static class Constants
    {
        /// <summary>Value for close mood editor window</summary>
        internal const string CLOSE_MOOD_EDITOR_WINDOW = "CLOSE_MOOD_EDITOR_WINDOW";

        /// <summary>Value for close genre editor window</summary>
        internal const string CLOSE_GENRE_EDITOR_WINDOW = "CLOSE_GENRE_EDITOR_WINDOW";

        /// <summary>Value for creating new playslist window</summary>
        internal const string CREATE_NEW_PLAYLIST = "CREATE_NEW_PLAYLIST";

        /// <summary>Value for refreshing scheduled events</summary>
        internal const string REFRESH_SCHEDULED_EVENTS = "REFRESH_SCHEDULED_EVENTS";
    }
}
