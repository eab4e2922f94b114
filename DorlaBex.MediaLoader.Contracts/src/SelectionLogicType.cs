namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How a clockwheel line item picks the next track from its category.
    /// </summary>
    public enum SelectionLogicType
    {
        Random,
        Queued,
        HeavyRotation,
        MediumRotation
    }
}
