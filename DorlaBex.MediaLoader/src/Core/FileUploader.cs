/*
 * Uploads library media items to a station client through a worker queue whose action is
 * ProcessUploadItem. UploadMediaItems raises the file total and enqueues items, reusing entries
 * already persisted in the upload-queue repository. Each processed item waits on the pause event,
 * uploads with a shared cancellation token, and on failure is requeued, marked failed, or given up
 * after retries. The counters _totalFiles and _totalFilesCompleted, guarded by locker, drive a
 * progress object scaled at 100 units per file, and both reset to zero once every file completes.
 * Separately, storage limit and usage are fetched in the background at construction, and usage is
 * recomputed whenever the library's item set changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.Callezo.Core;

using System.Threading;

using log4net;
using System.Reflection;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using System.IO;
using MediaLoader.Model;
using MediaLoader.ClientStateModel;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Core
{
	///<summary>
	/// Uploads media items.
	///<seealso cref="DorlaBex.ObjectModel.Contracts.MediaLoader.IUploader"/>
	///<seealso cref="DorlaBex.Callezo.Core.INotifiableProgress"/>
	///<remarks>
	/// Once an upload has been started it cannot be stopped or restarted.  ClearUploadQueue can be called 
	/// to reset the queue so a new upload or uploads can be created.
	///</remarks>
	///</summary>
	public sealed class FileUploader : IFileUploader, IDisposable
	{
		private const int MAX_UPLOAD_QUEUE_SIZE = 5;
		/// <summary>
		/// An item that starts at zero tries and fails is requeued with counts 1, 2 and 3; at the
		/// fourth failure the count is 3, so it is counted done and dropped for this session.
		/// </summary>
		private const int MAX_UPLOAD_RETRY = 3;

		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Guards paused, tokenSource and the file counters; the storage getters also read under
		/// it.
		/// </summary>
		private object locker = new object();

		private bool paused = false;
		/// <summary>
		/// Starts signalled so workers run at once; Reset on pause blocks ProcessUploadItem at its
		/// WaitOne until Set.
		/// </summary>
		private ManualResetEvent pauseEvent = new ManualResetEvent(true);
		/// <summary>
		/// One source is shared by uploads until cancelled; pause and abort cancel it, and
		/// GenerateToken then creates a fresh one.
		/// </summary>
		private CancellationTokenSource tokenSource;

		private IMediaItemLibrary mediaLibrary;
		private IDravoDexStationApiClient dravoDexClient;
		private ProgressExtended progress;
		private ProgressExtended storageUsageProgress;

		private long _totalFiles;
		private long _totalFilesCompleted;
		private long _storageLimit;
		private long _storageUsed;
		private IAsyncWorkerQueueManager<UploadItem> uploadQueue;

		private IUploadQueueRepository uploadQueueRepository;
		/// <summary>
		/// Id of the item ProcessUploadItem most recently began, exposed through MediaItemId.
		/// </summary>
		private Guid mediaItemId;

		private bool disposed = false;

		#region Constructor

		public FileUploader(IDravoDexStationApiClient dravoDexClient, IMediaItemLibrary mediaLibrary,
													IUploadQueueRepository uploadQueueRepository)
		{
			// The ?? chain keeps the first non-null exception, so the first null argument in
			// parameter order is reported.
			ArgumentNullException exception =
				ErrorGenerator.NullException(dravoDexClient, "dravoDexClient") ??
				ErrorGenerator.NullException(mediaLibrary, "mediaLibrary") ??
				ErrorGenerator.NullException(uploadQueueRepository, "uploadQueueRepository");

			if (exception != null)
			{
				throw exception;
			}

			this.uploadQueueRepository = uploadQueueRepository;
			this.progress = new ProgressExtended();
			this.progress.SetAll(0, "", 0, true, true);
			this.dravoDexClient = dravoDexClient;
			this.mediaLibrary = mediaLibrary;

			// ClearUploadQueue rebuilds the queue with these same arguments, so they must change
			// in both places.
			this.uploadQueue = new AsyncWorkerQueueManagerViaAction<UploadItem>(ProcessUploadItem,
																																					int.MaxValue,
																																					TimeSpan.FromMinutes(5),
																																					false);

			// Any change to the library's item set recomputes storage used.
			this.mediaLibrary.MediaItemSetChanged += new EventHandler<SetChangedEventArgs<IMediaItemReadOnly>>(mediaLibrary_MediaItemSetChanged);

			this.storageUsageProgress = new ProgressExtended();
			this.storageUsageProgress.SetAll(0, string.Empty, 100, false, false);

			// Runs on a thread-pool thread; StorageLimit and StorageUsed read zero until its
			// callback stores results.
			GetStorageUsageInformationAsync();
		}

		#endregion

		#region IFileUploader Members

		public AbortMethod AbortMethod
		{
			get
			{
				AbortMethod result = AbortMethod.Immediate;

				// Graceful while a batch is still in progress, immediate once progress reports
				// done.
				if (!progress.IsDone)
				{
					result = AbortMethod.Graceful;
				}

				return result;
			}
		}

		public TimeSpan GracePeriod
		{
			get { return TimeSpan.Zero; }
		}

		public void Abort()
		{
			lock (locker)
			{
				if (uploadQueue.CanAbort())
				{
					uploadQueue.Abort();
				}

				// Cancelling interrupts an upload in flight; its catch path then requeues the
				// item.
				if (tokenSource != null) tokenSource.Cancel();

				paused = false;
				// Releasing the event keeps workers blocked in WaitOne from staying stuck after an
				// abort.
				pauseEvent.Set();

				progress.SetDone(true);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed)
			{
				if (pauseEvent != null)
				{
					pauseEvent.Close();
				}

				if (uploadQueue != null)
				{
					uploadQueue.Dispose();
				}
			}

			disposed = true;
		}

		#endregion

		#region IUploader Members

		public event EventHandler<UploadCompleteEventArgs> UploadComplete;

		public void UploadMediaItems(IEnumerable<IMediaItemReadOnly> items)
		{
			// The list is only used for the count; an empty input enqueues nothing and leaves
			// progress untouched.
			List<IMediaItemReadOnly> workingItems = items.ToList();
			IList<UploadItem> uploadItems = new List<UploadItem>();

			if (workingItems.Count > 0)
			{
				// The total is raised before enqueueing so the progress maximum exists before any
				// worker finishes an item.
				TotalFilesInc(workingItems.Count);

				IEnumerable<UploadItem> currentUploadQueueItems = uploadQueueRepository.ReadAll();

				foreach (IMediaItemReadOnly item in items)
				{
					// A persisted entry keeps its stored retry count and path; SingleOrDefault
					// throws if the repository holds two entries for one id.
					UploadItem uploadItem =
						currentUploadQueueItems.Where(i => i.MediaItemId == item.MediaItemId).SingleOrDefault()
						?? new UploadItem() { MediaItemId = item.MediaItemId, FilePath = item.MediaLocation };
					
					uploadItems.Add(uploadItem);
				}

				uploadQueue.EnqueueRange(uploadItems);
			}
		}

		public void PauseUploading()
		{
			lock (locker)
			{
				if (!paused)
				{
					// Reset stops new items from starting, and cancelling the token stops the
					// current upload, which is then requeued.
					pauseEvent.Reset();
					paused = true;

					if (tokenSource != null) tokenSource.Cancel();
				}
			}
		}

		public void ResumeUploading()
		{
			lock (locker)
			{
				// Only acts when paused, so repeated resumes do nothing.
				if (paused)
				{
					paused = false;
					pauseEvent.Set();
				}
			}
		}

		public bool Paused
		{
			get
			{
				bool result;

				lock (locker)
				{
					result = paused;
				}

				return result;
			}
		}

		public INotifiableProgressExtended Progress
		{
			get { return progress; }
		}

		public INotifiableProgressExtended StorageUsageProgress
		{
			get { return storageUsageProgress; }
		}

		public Guid MediaItemId
		{
			get { return mediaItemId; }
		}

		public void ClearUploadQueue()
		{
			if (uploadQueue != null)
			{
				// The queue is replaced only when it can be aborted; otherwise queue and counters
				// stay as they are.
				if (uploadQueue.CanAbort())
				{
					uploadQueue.Abort();

					uploadQueue = new AsyncWorkerQueueManagerViaAction<UploadItem>(ProcessUploadItem,
																																					int.MaxValue,
																																					TimeSpan.FromMinutes(5),
																																					false);

					// Clearing the counters restarts the "n of m" count for the next batch.
					_totalFiles = 0;
					_totalFilesCompleted = 0;
				}
			}
		}

		#endregion

		#region Properties

		public long StorageLimit
		{
			get
			{
				long result;

				lock (locker)
				{
					result = _storageLimit;
				}

				return result;
			}
		}

		public long StorageUsed
		{
			get
			{
				long result;

				lock (locker)
				{
					result = _storageUsed;
				}

				return result;
			}
		}

		#endregion

		#region Private Methods

		private CancellationToken GenerateToken()
		{
			CancellationToken result;

			lock (locker)
			{
				// A cancelled source is replaced so the next upload after pause or abort gets a
				// live token.
				if (tokenSource == null || tokenSource.Token.IsCancellationRequested)
				{
					tokenSource = new CancellationTokenSource();
				}

				result = tokenSource.Token;
			}

			return result;
		}

		private void ReQueueItem(UploadItem item)
		{
			// Incremented before enqueueing so the retry check in ProcessUploadItem sees how many
			// times the item has been requeued.
			item.UploadTryCount++;
			using (IAsyncWorkerQueueProducer<UploadItem> producer = uploadQueue.NewProducer())
			{
				producer.Enqueue(item);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		private void ProcessUploadItem(UploadItem item)
		{
			// While paused no new item starts; resume or abort sets the event.
			pauseEvent.WaitOne();
			// Null means the item left the library; the else branch counts it done and deletes its
			// persisted entry.
			IMediaItemReadOnly mediaItem = mediaLibrary.RetrieveItem(item.MediaItemId);
			if (mediaItem != null)
			{
				mediaItemId = item.MediaItemId;
				
				
				try
				{
					// Blocks until this file's upload ends; the callback reports bytes for the
					// current file into progress.
					dravoDexClient.UploadMediaFile(mediaItem, GenerateToken(), UploadProgressCallbackEventHandler);

					TotalFilesCompletedInc(1);
					RaiseUploadCompleteEvent(mediaItem.MediaItemId);
					

					
					if (mediaItem.MediaStatus != MediaStatus.Uploaded)
					{
						MediaItemReadOnly roMediaItem = mediaItem as MediaItemReadOnly;
						if (roMediaItem != null)
						{
							roMediaItem.UpdateUploadCompletedStatus();
						}
					}

					logger.Info("Uploaded file: " + item.FilePath);
				}
				catch (Exception ex)
				{
					// On a storage limit the error is logged and uploading paused, so further
					// items wait until resumed.
					StorageLimitException sx = ex as StorageLimitException;
					if (sx != null)
					{
						// The exception message itself serves as the format string, with the file
						// path as its argument.
						logger.Error(string.Format(CultureInfo.InvariantCulture, ex.Message, item.FilePath), ex);
                        PauseUploading();
					}

					
					// Cancellation and storage-limit failures are requeued, which also raises
					// UploadTryCount; if paused, this worker then waits here until resume or
					// abort.
					if (ex is OperationCanceledException || sx != null)
					{
						ReQueueItem(item);
						if (Paused) pauseEvent.WaitOne();
					}
					else if (CheckedAndLoggedPermanentError(ex, item))
					{
						TotalFilesCompletedInc(1);
						uploadQueueRepository.Delete(item.MediaItemId);

                        // calling before setting in code brings the wrath
                        // of FK references. This addresses that where
                        // the exception handling is taking place
                        IMediaItemEditor editor = mediaLibrary.Edit(new Guid[] { item.MediaItemId });
                        // Single throws unless the editor holds exactly one item.
                        IMediaItem miBase = editor.MediaItems.Single();
                        MediaItem mi = miBase as MediaItem;
                        mi.MediaStatus = global::DorlaBex.MediaLoader.Contracts.MediaStatus.Failed;
                        editor.Save();

					}
					else if (item.UploadTryCount >= MAX_UPLOAD_RETRY)
					{
						TotalFilesCompletedInc(1);
						logger.Error(string.Format(CultureInfo.InvariantCulture, "Upload exceeded retry count. Will not retry again during this session. Restart application to force retry of upload. ({0})", item.FilePath), ex);
					}
					else
					{
						logger.Warn(string.Format(CultureInfo.InvariantCulture, "Upload failed. ({0})", item.FilePath), ex);
						ReQueueItem(item);
					}
				}
			}
			else
			{
				TotalFilesCompletedInc(1);
				logger.Info(string.Format(CultureInfo.InvariantCulture, "{0} was deleted from the Library and will not be uploaded", item.FilePath));

				uploadQueueRepository.Delete(item.MediaItemId);
			}
		}

		// These are errors where there is no point in continuing attempts to upload due to some fault in the file structure.
		private static bool CheckedAndLoggedPermanentError(Exception ex, UploadItem item)
		{
			bool result = false;

			// FileNotFoundException derives from IOException, so it must be tested first to get
			// its own message.
			if (ex is FileNotFoundException)
			{                
				logger.Error(string.Format(CultureInfo.InvariantCulture, "Upload failed permanently. File was deleted, renamed or moved. ({0})", item.FilePath), ex);
				result = true;
			}
			else if (ex is IOException)
			{
				logger.Error(string.Format(CultureInfo.InvariantCulture, "Upload failed permanently. Unable to read file because it is currently in use by another application or unable to access file. ({0})", item.FilePath), ex);
				result = true;
			}
			else if (ex is UnauthorizedAccessException)
			{
				logger.Error(string.Format(CultureInfo.InvariantCulture, "Upload failed permanently. System denied access to the file due to file permissions. ({0})", item.FilePath), ex);
				result = true;
			}

			return result;
		}

		private void RaiseUploadCompleteEvent(Guid mediaItemId)
		{
			EventHandler<UploadCompleteEventArgs> uploadCompleteEvent = UploadComplete;

			if (uploadCompleteEvent != null)
			{
				UploadCompleteEventArgs e = new UploadCompleteEventArgs(mediaItemId);
				uploadCompleteEvent(this, e);
			}
		}

		private void UploadProgressCallbackEventHandler(long currentValue, long maxValue)
		{
			progress.SetProgress(BuildProgressValue(currentValue, maxValue), BuildStatusMessage());
		}

		private int BuildProgressMaxValue()
		{
			// 100 units per file: 3 files give a maximum of 300.
			int result = (int)(_totalFiles * 100);
			return result;
		}

		/// <summary>
		/// With 1 file completed and 50 of 200 bytes sent: (1 + 0.25) * 100 = 125. When maxBytes is
		/// 0, only completed files count.
		/// </summary>
		private int BuildProgressValue(long currentBytes, long maxBytes)
		{
			double progressPercentage = 0;

			double f = _totalFilesCompleted;
			double fcb = currentBytes;
			double fmb = maxBytes;

			if (maxBytes > 0)
			{
				progressPercentage = fcb / fmb;
			}

			f = (f + progressPercentage) * 100;

			return (int)f;
		}

		private string BuildStatusMessage()
		{
			string result = "";

			// Empty once progress is done, so a finished batch shows no count.
			if (!progress.IsDone)
			{
				result = string.Format(CultureInfo.InvariantCulture, "{0} of {1}", _totalFilesCompleted, _totalFiles);
			}

			return result;
		}

		private void TotalFilesInc(long fileCount)
		{
			lock (locker)
			{
				_totalFiles += fileCount;

				int max = BuildProgressMaxValue();
				// BuildProgressValue(0, 1) yields completed files times 100, with no partial file.
				progress.SetAll(BuildProgressValue(0, 1), BuildStatusMessage(), max, false, false);
			}
		}

		private void TotalFilesCompletedInc(long fileCount)
		{
			lock (locker)
			{
				_totalFilesCompleted += fileCount;

				// When completed reaches total, both reset to zero and progress is marked done
				// before the value drops to 0.
				if (_totalFilesCompleted >= _totalFiles)
				{
					_totalFilesCompleted = 0; _totalFiles = 0;

					progress.SetDone(true);
					progress.SetProgress(0, BuildStatusMessage());
				}
				else
				{
					progress.SetProgress(BuildProgressValue(0, 1), BuildStatusMessage());
				}
			}
		}

		#endregion

		#region Update Storage Usage Information

		private void mediaLibrary_MediaItemSetChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
		{
			UpdateUsageInformation();
		}

		private void GetStorageUsageInformationAsync()
		{
			Func<StorageUsageInformation> invoker = GetStorageInformation;
			// The invoker is passed as state so the callback can call EndInvoke on the same
			// delegate.
			invoker.BeginInvoke(GetStorageInformationAsyncCallback, invoker);
		}

		private StorageUsageInformation GetStorageInformation()
		{
			StorageUsageInformation result = null;

			long maximumStorageSize = RetrieveMaximumStorageSize();
			long usedSize = GetMediaItemsSizeSum();
			result = new StorageUsageInformation(maximumStorageSize, usedSize);

			return result;
		}

		private void GetStorageInformationAsyncCallback(IAsyncResult asyncResult)
		{
			try
			{
				Func<StorageUsageInformation> invoker = (Func<StorageUsageInformation>)asyncResult.AsyncState;
				// EndInvoke rethrows any exception from GetStorageInformation; only
				// CommunicationFailedException is caught here.
				StorageUsageInformation storageInformation = invoker.EndInvoke(asyncResult);

				// Cleared first, so a missing value in the result leaves that field at zero.
				_storageLimit = 0;
				_storageUsed = 0;

				if (storageInformation != null)
				{
					if (storageInformation.Limit.HasValue)
					{
						_storageLimit = storageInformation.Limit.Value;
					}

					if (storageInformation.Used.HasValue)
					{
						_storageUsed = storageInformation.Used.Value;
					}
				}

				SetStorageUsageProgress();
			}
			catch (CommunicationFailedException e){ 
				logger.Warn(e.Message);
			}
		}

		private long GetMediaItemsSizeSum()
		{
			IEnumerable<IMediaItemReadOnly> currentLibraryItems = mediaLibrary.RetrieveAll();
			// Sums StorageBytes over every library item; an empty library gives 0.
			long result = currentLibraryItems.Sum(x => x.StorageBytes);

			return result;
		}

		private long RetrieveMaximumStorageSize()
		{
			return dravoDexClient.RetrieveMaximumStorageSize();
		}

		private int CalculateStoragePercentageUsed()
		{
			int result;

			// A negative limit means unlimited and reports 1; otherwise 5 GB used of a 10 GB limit
			// gives 50.
			if (_storageLimit < 0) result = 1; // unlimited
			else result = (int)(((double)_storageUsed / (double)_storageLimit) * 100);
			
			return result;
		}

		private void SetStorageUsageProgress()
		{
			storageUsageProgress.SetProgress(CalculateStoragePercentageUsed(), BuildStorageUsageProgressMessage());
		}

		private string BuildStorageUsageProgressMessage()
		{
			string result = "{0} of {1}";
			result = string.Format(
				System.Globalization.CultureInfo.CurrentCulture,
				result,
				CalculateLargestDataDenomination(_storageUsed),
				CalculateLargestDataDenomination(_storageLimit));

			return result;
		}

		private static string CalculateLargestDataDenomination(long dataLength)
		{
			if (dataLength < 0) return "Unlimited";

			// Divides by 2^30, so 536870912 bytes gives "0.50GB" and 3221225472 gives "3.0GB";
			// values above 1 GB get one decimal, others two.
			double gigaByteTranslation = (double)dataLength / 1073741824;

			if (gigaByteTranslation > 1)
			{
				return string.Format(
					System.Globalization.CultureInfo.CurrentCulture,
					"{0:0.0}GB", gigaByteTranslation);
			}

			return string.Format(
				System.Globalization.CultureInfo.CurrentCulture,
				"{0:0.00}GB", gigaByteTranslation);
		}

		private void UpdateUsageInformation()
		{
			// Only usage is recomputed locally; the limit keeps the value last fetched from the
			// client.
			_storageUsed = GetMediaItemsSizeSum();
			SetStorageUsageProgress();
		}

		#endregion
	}
}
