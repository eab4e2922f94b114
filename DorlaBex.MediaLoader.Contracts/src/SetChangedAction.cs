namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Change made to a set.
    /// </summary>
    public enum SetChangedAction
    {
        Add,
        Remove
    }
}
