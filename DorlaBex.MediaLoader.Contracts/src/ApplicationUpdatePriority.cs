namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How urgent an available application update is; None when there is none.
    /// </summary>
    public enum ApplicationUpdatePriority
    {
        None,
        Optional,
        MandatoryUpdate,
        Critical
    }
}
