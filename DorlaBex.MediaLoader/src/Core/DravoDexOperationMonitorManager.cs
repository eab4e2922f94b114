/*
 * Registers four operation monitors, each pairing a description with an abort handle and a
 * progress source: file uploads, queue operations, data synchronization and background commands.
 * The file uploader serves as its own abort handle, and background commands get a NotAbortable
 * with progress adapted from the async command manager.
 */
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Manages the <see cref="OperationMonitor"/>'s that are available in the DravoDex application. 
    /// </summary>
    internal class DravoDexOperationMonitorManager : OperationMonitorManager
    {
        public DravoDexOperationMonitorManager(IFileUploader fileUploader, IQueuePlaylist queuePlaylist, IMediaLibrarySynchronizer mediaLibSync, IAsyncCommandManager asyncCommandManager)
        {
            Add(new OperationMonitor("Upload of media files", fileUploader, fileUploader.Progress));
            Add(new OperationMonitor("Queue operations", queuePlaylist.Abortable, queuePlaylist.Progress));
            Add(new OperationMonitor("Data synchronization", mediaLibSync.Abortable, mediaLibSync.Progress));
            Add(new OperationMonitor("Background operations", new NotAbortable(), new AsyncCommandManagerProgress(asyncCommandManager)));
        }
    }
}
