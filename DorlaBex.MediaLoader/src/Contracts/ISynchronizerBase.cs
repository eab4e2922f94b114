/*
 * Disposable synchronizer base exposing events for applied download and upload changes, a request
 * method, extended progress and an abort handle.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    public interface ISynchronizerBase : IDisposable
    {
        event EventHandler<DownloadChangesAppliedEventArgs> SynchronizeDownloadApplied;

        event EventHandler<UploadChangesAppliedEventArgs> SynchronizeUploadApplied;

        void RequestSynchronization();

        INotifiableProgressExtended Progress { get; }

        IAbortable Abortable { get; }
    }
}
