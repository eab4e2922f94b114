namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Lets a component drop caches it no longer needs or reset itself at startup.
    /// </summary>
    public interface ICleanup
    {
        /// <summary>
        /// Resets/Cleans Up any caches that may no longer be needed, or on startup
        /// to reset the component or module.
        /// </summary>
        void Cleanup();
    }
}
