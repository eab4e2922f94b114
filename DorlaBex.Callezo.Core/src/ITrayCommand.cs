namespace DorlaBex.Callezo.Core
{
    /// <summary>
    /// Interface for exposing a tray command.
    /// </summary>
    public interface ITrayCommand
    {
        /// <summary>
        /// Gets the text to display for context menu command.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        void Execute();
    }
}
