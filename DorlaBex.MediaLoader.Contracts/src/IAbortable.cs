using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A running operation that can be stopped.
    /// </summary>
    public interface IAbortable
    {
        AbortMethod AbortMethod { get; }

        /// <summary>
        /// How long the operation may take to stop by itself before it is ended.
        /// </summary>
        TimeSpan GracePeriod { get; }

        void Abort();
    }
}
