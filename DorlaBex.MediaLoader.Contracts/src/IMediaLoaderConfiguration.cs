/*
 * Loader settings, read through properties and changed only through the Set methods; queue looping
 * and log display count raise change events, and the current clockwheel raises none.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaLoaderConfiguration
    {
        bool IsQueueLooping { get; }
        Guid? CurrentClockwheelId { get; }
        int LogDisplayCount { get; }

        void SetQueueLooping(bool isLooping);
        void SetCurrentClockwheelGuid(Guid? clockwheelId);
        void SetLogDisplayCount(int logDisplayCount);

        event EventHandler QueueLoopingChanged;
        event EventHandler LogDisplayCountChanged;
    }
}
