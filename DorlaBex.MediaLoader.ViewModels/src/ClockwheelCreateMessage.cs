namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// A wrapper for passing a newly created clockwheel as a Messenger message
    /// </summary>
    public sealed class ClockwheelCreateMessage
    {
        /// <summary>
        /// The name of the clockwheel created, carried to message recipients.
        /// </summary>
        public string ClockwheelName { get; set; }

        public ClockwheelCreateMessage(string clockwheelName)
        {
            ClockwheelName = clockwheelName;
        }
    }
}
