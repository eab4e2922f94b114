namespace DorlaBex.Callezo.Core
{
    /// <summary>
    /// Interface for starting GUI applications.
    /// </summary>
    public interface IApplicationGuiStarter
    {
        /// <summary>
        /// Starts the GUI application.
        /// </summary>
        void Start();
    }
}
