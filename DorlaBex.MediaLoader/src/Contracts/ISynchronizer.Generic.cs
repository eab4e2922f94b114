/*
 * Extends the basic start, stop and request synchronizer with typed events for applied downloads
 * and uploads, and also implements IApplicationUpdateBlockProcess.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    # region Using Directives

    using System;

    # endregion

    public interface ISynchronizer<TDownloadedArgs, TUploadedArgs> : ISynchronizer, IApplicationUpdateBlockProcess
        where TDownloadedArgs : EventArgs
        where TUploadedArgs : EventArgs
    {
        # region Events

        event EventHandler<TDownloadedArgs> SynchronizeDownloadApplied;

        event EventHandler<TUploadedArgs> SynchronizeUploadApplied;

        # endregion
    }
}
