namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How the end of a scheduled event is shown.
    /// </summary>
    public enum EndDateType
    {

    }
}
