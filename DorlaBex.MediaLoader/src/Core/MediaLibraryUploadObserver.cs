/*
 * Keeps uploads in step with the media library using a persistent upload queue. Items arriving in
 * a published list are filtered by status, handed to the uploader and recorded in the repository,
 * and a finished upload deletes its record. Removing items from the library pauses the uploader,
 * deletes their records and rebuilds the uploader's queue. At start-up, a command reconciles the
 * repository against the library so only items still present are uploaded again.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using System;
using MediaLoader.ClientStateModel;
using DorlaBex.MediaLoader.Core.Persistence;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;
using log4net;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Handles IMediaItemLibrary events, uploads the updated media to the server if necessary.
    /// </summary>
    internal sealed class MediaLibraryUploadObserver
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IMediaItemLibrary library;
        private IFileUploader uploader;
        private IUploadQueueRepository uploadQueueRepository;

        public MediaLibraryUploadObserver(IMediaItemLibrary library, IFileUploader uploader, 
            IAsyncCommandManager commandManager, MessagePublisher messagePublisher, IUploadQueueRepository uploadQueueRepository)
        {
            // All five arguments are checked, but only the library, uploader and repository are
            // kept; the command manager and publisher are used only in this constructor.
            ArgumentNullException exceptionToThrow =
                ErrorGenerator.NullException(library, "library")
                ?? ErrorGenerator.NullException(uploader, "uploader")
                ?? ErrorGenerator.NullException(commandManager, "commandManager")
                ?? ErrorGenerator.NullException(messagePublisher, "messagePublisher")
                ?? ErrorGenerator.NullException(uploadQueueRepository, "uploadQueueRepository");
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }
            this.library = library;
            this.uploader = uploader;
            this.uploadQueueRepository = uploadQueueRepository;
            this.library.MediaItemSetChanged += library_MediaItemSetChanged;
            uploader.UploadComplete += uploader_UploadComplete;
            messagePublisher.Register<List<IMediaItemReadOnly>>(typeof(List<IMediaItemReadOnly>), HandleMediaItemsAdded);

            // The start-up reconciliation is queued as a command rather than run inside the
            // constructor.
            commandManager.QuickEnqueue(new ActionCommand(InitUploadQueue));
        }

        /// <summary>
        /// Uploads the items to the server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void library_MediaItemSetChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            // Only removals are handled. The records are deleted before InitUploadQueue rebuilds
            // the uploader's queue from the repository, which keeps the removed items from being
            // queued again, and uploading stays paused until the rebuild finishes.
            if (e.Action == SetChangedAction.Remove)
            {
                this.uploader.PauseUploading();
                var itemsToDelete = e.ChangedItems.Select(x => new UploadItem { MediaItemId = x.MediaItemId });
                DeleteFromDatabase(itemsToDelete);
                this.uploader.ClearUploadQueue();
                InitUploadQueue();
                this.uploader.ResumeUploading();
            }
        }

        private void uploader_UploadComplete(object sender, UploadCompleteEventArgs e)
        {
            // The record carries only the completed item's id.
            var itemToDelete = Enumerable.Repeat(new UploadItem { MediaItemId = e.MediaItemId }, 1);
            DeleteFromDatabase(itemToDelete);
        }

        private void HandleMediaItemsAdded(List<IMediaItemReadOnly> addedItems)
        {
            //Approved and Uploading mediaitems need to be uploaded again , because they have been updated.
            var mediaItemsToUpload = addedItems.Where(x => x.MediaStatus == MediaStatus.Approved || (int)x.MediaStatus == 200);
            // mediaItemsToUpload is a deferred query, so the status filter runs again each time it
            // is enumerated: by the uploader and again when the records below are built.
            uploader.UploadMediaItems(mediaItemsToUpload);
            var uploadItems = mediaItemsToUpload.Select(x => new UploadItem { FilePath = x.MediaLocation, MediaItemId = x.MediaItemId });
            // Saving the path and id lets a later InitUploadQueue find these items again.
            this.uploadQueueRepository.Save(uploadItems);
        }

        private void InitUploadQueue()
        {
            IList<UploadItem> uploadTableList = this.uploadQueueRepository.ReadAll().ToList();
            List<IMediaItemReadOnly> mediaItems = this.library.RetrieveAll().ToList();
            var uploadList = mediaItems
                .Where(x => uploadTableList.Any(y => y.MediaItemId == x.MediaItemId)).ToList();

            List<UploadItem> itemsToDelete = new List<UploadItem>();
            // Unequal counts mean some records have no matching library item; those records are
            // logged by path and deleted. For example, three records with only two of their items
            // still in the library give an upload list of two and one record to delete.
            if (uploadList.Count != uploadTableList.Count)
            {
                 itemsToDelete = uploadTableList.Where(x => !uploadList.Any(y => y.MediaItemId == x.MediaItemId)).ToList();
            }

            Trace.WriteLine("Intial Upload of mediaitems starting");
            Trace.WriteLine("Items to upload: " + uploadList.Count);
            this.uploader.UploadMediaItems(uploadList);
            foreach (var itemToDelete in itemsToDelete)
            {
                logger.Info(String.Format(CultureInfo.InvariantCulture, "{0} was deleted from the Media Library and will not be uploaded", itemToDelete.FilePath));
            }
            if(itemsToDelete.Count > 0)
            {
                DeleteFromDatabase(itemsToDelete);
            }
        }

        private void DeleteFromDatabase(IEnumerable<UploadItem> itemsToDelete)
        {
            this.uploadQueueRepository.Delete(itemsToDelete);
        }
    }
}
