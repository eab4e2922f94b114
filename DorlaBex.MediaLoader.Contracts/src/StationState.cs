namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Whether the station is broadcasting.
    /// </summary>
    public enum StationState
    {
        Stopped = 0,
        Running = 1
    }
}
