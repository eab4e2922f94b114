/*
 * Media uploader: UploadMediaItems hands it items, and uploading can be paused, resumed, aborted
 * or have its queue cleared. One progress object tracks transfer and another tracks storage used
 * against the limit. UploadComplete reports finished uploads, and the uploader must be disposed.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IFileUploader : IAbortable, IDisposable
    {
        void UploadMediaItems(IEnumerable<IMediaItemReadOnly> items);
        void PauseUploading();
        void ResumeUploading();

        bool Paused { get; }

        Guid MediaItemId { get; }
        long StorageLimit { get; }
        long StorageUsed { get; }

        void ClearUploadQueue();

        INotifiableProgressExtended Progress { get; }

        INotifiableProgressExtended StorageUsageProgress { get; }

        event EventHandler<UploadCompleteEventArgs> UploadComplete;
    }
}
