namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Media item field a playlist is sorted by.
    /// </summary>
    public enum SortField
    {
        Title,
        Artist,
        Album,
        Duration
    }
}
