namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Which part of a repeating scheduled event series a change applies to.
    /// </summary>
    public enum SeriesSplitMode
    {
        SeriesDeleteOnly
    }
}
