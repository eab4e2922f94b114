namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Change made to an ordered media item list.
    /// </summary>
    public enum OrderedListChangedAction
    {
        Add = 0,

        AddedOrMoved = Add,

        Move = 1,

        Remove = 2,

        Clear = 3,

        Reset = 4,

        /// <summary>The whole order changed.</summary>
        Shuffle = Reset
    }
}
