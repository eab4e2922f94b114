namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Notice that the Start Station state is complete.
    /// </summary>
    public sealed class StartStationStateCompleteMessage
    {
        /// <summary>
        /// Carries no data. Receiving the message is itself the signal.
        /// </summary>
        public StartStationStateCompleteMessage()
        {
        }
    }
}
