/*
 * Local database setup that reports progress and ends by raising either InitializationCompleted or
 * InitializationAborted.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ILocalDBInitializer
    {
        INotifiableProgressExtended Progress { get; }

        event EventHandler InitializationCompleted;
        event EventHandler InitializationAborted;

        void Initialize();
        void Abort();
    }
}
