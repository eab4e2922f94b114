namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines position of an item on the list.
    /// </summary>
    public enum ListPosition
    {
        /// <summary>
        /// On the top of the list.
        /// </summary>
        Top = 0, 

        /// <summary>
        /// On the bottom of the list.
        /// </summary>
        Bottom = 1
    }
}
