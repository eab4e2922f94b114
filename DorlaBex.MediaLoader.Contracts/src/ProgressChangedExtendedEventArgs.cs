namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The state of an <see cref="IProgressExtended"/> when it changed, with its status message.
    /// </summary>
    public class ProgressChangedExtendedEventArgs : ProgressChangedEventArgs
    {
        public ProgressChangedExtendedEventArgs(int value, int maximum, bool isIndeterminate, bool isDone, string statusMessage)
            : base(value, maximum, isIndeterminate, isDone)
        {
            StatusMessage = statusMessage;
        }

        public string StatusMessage { get; private set; }
    }
}
