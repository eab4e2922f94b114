namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Identifies an MP3 property used to perform Group By in a Filter.
    /// </summary>
    public enum GroupField
    {
        /// <summary>
        /// Artist alphabetically
        /// </summary>
        AZArtist,

        /// <summary>
        /// Title alphabetically
        /// </summary>
        AZTitle,

        /// <summary>
        /// Album alphabetically
        /// </summary>
        AZAlbum,

        /// <summary>
        /// Group by artist
        /// </summary>
        Artist,

        /// <summary>
        /// Group by track title
        /// </summary>
        Title,

        /// <summary>
        /// Group by album title
        /// </summary>
        Album,

        /// <summary>
        /// Group by year of publication
        /// </summary>
        Year,

        /// <summary>
        /// Group by genre
        /// </summary>
        Genre,

        /// <summary>
        /// Group by mood
        /// </summary>
        Mood,

        /// <summary>
        /// Group by media type
        /// </summary>
        MediaType,

        /// <summary>
        /// Group by track's beats per minute
        /// </summary>
        BeatsPerMinute,
    }
}
