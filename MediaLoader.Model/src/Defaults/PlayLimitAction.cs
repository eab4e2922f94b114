namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Identifies all of the possible actions which may be performed when the play limit is reached
    /// </summary>
    public enum PlayLimitAction
    {
        /// <summary>
        /// No action, continue looping
        /// </summary>
        None = 0,

        /// <summary>
        /// workes on Removing the demo files out of playlist when someone reaches their play limit
        /// </summary>
        Remove
    }
}
