/*
 * Splits a local file into 128 KiB blocks, uploads them in parallel to a blob address obtained
 * from the file upload service, and then reports completion with the block count and extension.
 * Upload reads blocks on the calling thread and hands each to a delegate started with BeginInvoke.
 * It keeps at most four in flight by waiting on a shared AutoResetEvent that every block callback
 * signals. BlockCallback counts successes and resubmits a failed block until it has failed three
 * times, then raises a shared flag that Upload turns into an exception. Dispose closes the event,
 * but only when no block is still running.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using log4net;
using DravoDex.DravoDexApi.FileUploadService;
using DorlaBex.MediaLoader.Contracts;
using System.IO;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Uploads appropriately sized data blocks to an Azure blob store asynchronously. Note that IDispose()
    /// must be called @ the end of this class's life!
    /// </summary>
    public sealed class AzureBlobUploader : IDisposable
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // fields ctor'd
        private readonly IFileUploadService _fileUploadService;

        private readonly UploadProgressCallback _progressCallback;
        private readonly int _stationId;
        private readonly Guid _mediaItemId;
        private readonly string _fileFullName;
        private readonly CancellationToken _cancellationToken;

        // other fields
        private readonly AutoResetEvent _resetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Held in one field so that BlockCallback's EndInvoke runs on the same delegate instance
        /// that BeginUploadBlock started.
        /// </summary>
        private readonly Action<BlockData> _uploadAction;

        /// <summary>
        /// Counts blocks that have started but not yet passed through BlockCallback's finally; it
        /// is changed only with Interlocked, and Upload reads it both to throttle and to wait for
        /// the end.
        /// </summary>
        private long _activeThreads;
        private long _blocksCompleted;
        /// <summary>
        /// Set by a callback thread once any block runs out of retries; Upload checks it before
        /// each read and while waiting for the last blocks.
        /// </summary>
        private bool _blockHasFailed;

        /// <summary>
        /// Upload waits before reading another block while this many are in flight.
        /// </summary>
        private int _maxThreads = 4;
        /// <summary>
        /// A block is abandoned once its failed attempts reach this value, so each block gets at
        /// most three tries.
        /// </summary>
        private int _maxFailures = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="AzureBlobUploader"/> class.
        /// </summary>
        /// <param name="fileUploadService"></param>
        /// <param name="progressCallback"></param>
        /// <param name="stationId"></param>
        /// <param name="mediaItemId"></param>
        /// <param name="fileFullName">This must be the full filename incl path</param>
        /// <param name="cancellationToken"></param>
        public AzureBlobUploader(IFileUploadService fileUploadService, UploadProgressCallback progressCallback, int stationId, Guid mediaItemId, string fileFullName, CancellationToken cancellationToken)
        {
            _uploadAction = UploadBlock;

            _fileUploadService = fileUploadService;
            _progressCallback = progressCallback;
            _stationId = stationId;
            _mediaItemId = mediaItemId;
            _fileFullName = fileFullName;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Uploads the data to the Azure blob by blocks.
        /// </summary>
        public void Upload()
        {
            // 128 KiB per block (128 × 1024).
            const int blockSize = 131072;

            var startTime = DateTime.UtcNow;

            var fileInfo = new FileInfo(_fileFullName);
            var fileSize = fileInfo.Length;
            var mimeType = MediaMimeType.ResolveAudioMimeType(fileInfo.Extension);

            // Rounds up: a 300,000-byte file gives 2 full blocks plus a 37,856-byte remainder, so
            // 3 blocks; an empty file gives 0 blocks.
            int totalBlocks = (int)fileSize / blockSize + ((fileSize % blockSize == 0) ? 0 : 1);
 
            var initializeUpload = DateTime.UtcNow;
            
            // The returned URI is carried in every BlockData, so it is obtained before any block
            // is read.
            string blobUri = _fileUploadService.InitializeUploadv3(_stationId, _mediaItemId);
            
            var initializeComplete = DateTime.UtcNow;

            using (var reader = new BinaryReader(File.Open(_fileFullName, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                int bytesRead = 0;
                int blockIndex = 0;

                do
                {
                    if (_blockHasFailed)
                    {
                        throw new InvalidOperationException("At least one block failed to upload.");
                    }

                    _cancellationToken.ThrowIfCancellationRequested();

                    // Waits only when four or more uploads are active; the next callback's Set
                    // releases this wait, after which one more block is read.
                    if (_activeThreads >= _maxThreads)
                    {
                        _resetEvent.WaitOne();
                    }

                    // Returns fewer than blockSize bytes for the last block and an empty array at
                    // end of file, which ends the loop.
                    var bytes = reader.ReadBytes(blockSize);
                    bytesRead = bytes.Length;

                    if (bytesRead > 0)
                    {
                        // The post-increment makes block ids zero-based (0, 1, 2 for three
                        // blocks), while the trace below prints the incremented, 1-based value.
                        var blockData = new BlockData(blobUri, bytes, blockIndex++, totalBlocks);
                        BeginUploadBlock(blockData);

                        System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Uploading: {0}/{1}", blockIndex, totalBlocks));
                    }
                }
                while (bytesRead > 0);
            }

            // Waits until every block has completed and every retry has drained; each callback's
            // Set wakes this loop to recheck, and the failure flag stops the wait early.
            while (_blocksCompleted < totalBlocks || _activeThreads > 0)
            {
                if (_blockHasFailed) break;
                _resetEvent.WaitOne();
            }

            if (_blockHasFailed)
            {
                throw new InvalidOperationException("At least one block failed to upload.");
            }

            // Taken from the last dot in the full path, with the dot included; a path with no dot
            // makes LastIndexOf return -1 and Substring throw.
            string extension = _fileFullName.Substring(_fileFullName.LastIndexOf(".")); // includes dot

            var completeUpload = DateTime.UtcNow;

            _fileUploadService.UploadCompletedv3(_stationId, _mediaItemId, mimeType, totalBlocks, extension);

            var endTime = DateTime.UtcNow;

            var duration = endTime - startTime;
            // Length / 1024 is integer division, so a 300,000-byte file counts as 292 KB, and over
            // 2 seconds this logs 146.00 KB/s.
            double kbPerSec = fileInfo.Length / 1024 / duration.TotalSeconds;
            logger.InfoFormat(CultureInfo.CurrentCulture, "Upload completed. Size={0}, Time={1}, Speed={2:0.00}KB/s, file={3}", fileInfo.Length, duration, kbPerSec, _fileFullName);
        }

        /// <summary>
        /// Dispose for the <see cref="AzureBlobUploader"/> class.
        /// </summary>
        public void Dispose()
        {
            if (_resetEvent != null)
            {
                // This is the same lock BlockCallback holds around its decrement and Set, so the
                // event cannot be closed between those two steps.
                lock (_resetEvent)
                {
                    // While uploads are still running the event is left open, since their
                    // callbacks still call Set on it.
                    if (_activeThreads == 0)
                    {
                        _resetEvent.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Begins the upload block.
        /// </summary>
        /// <param name="blockData">The block data.</param>
        private void BeginUploadBlock(BlockData blockData)
        {
            // Incremented before the async start so that Upload's throttle and final wait see the
            // block at once. On a retry this runs inside the failing callback before its finally
            // decrements, so the count never drops to zero mid-retry.
            Interlocked.Increment(ref _activeThreads);

            // AR --> accepted risk
            #pragma  warning disable 618
            _uploadAction.BeginInvoke(blockData, BlockCallback, blockData);
            #pragma warning restore 618
        }

        /// <summary>
        /// Uploads the block.
        /// </summary>
        /// <param name="blockData">The block data.</param>
        private void UploadBlock(BlockData blockData)
        {
            // A false result is turned into an exception so it surfaces at BlockCallback's
            // EndInvoke and takes the retry path.
            if (!AzureBlobHelper.UploadBlock(blockData.BlobUri, blockData.GetBuffer(), blockData.BlockId))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Uploading of block failed. {0}", blockData.BlockId));
            }

            if (_progressCallback != null)
            {
                // Reports the zero-based id of the block just uploaded, not a count of finished
                // blocks; with parallel uploads the ids can arrive out of order.
                _progressCallback((long)blockData.BlockId, (long)blockData.TotalBlocks);
            }
        }

        /// <summary>
        /// Async callback for blocks of data.
        /// </summary>
        /// <param name="result">The result of the worker thread.</param>
        private void BlockCallback(IAsyncResult result)
        {
            try
            {
                try
                {
                    // EndInvoke rethrows any exception that UploadBlock threw on the worker
                    // thread.
                    _uploadAction.EndInvoke(result);
                    Interlocked.Increment(ref _blocksCompleted);
                    System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Total completed: {0}", _blocksCompleted));
                }
                catch (Exception)
                {
                    // This is the BlockData passed as state to BeginInvoke, so the retry reuses
                    // the same buffer and failure count.
                    var blockData = result.AsyncState as BlockData;

                    // We cannot throw here because we are in an async call.
                    blockData.IncrementFailedCount();

                    // With _maxFailures at 3, the first two failures resubmit the block and the
                    // third sets the flag.
                    if (blockData.FailedCount >= _maxFailures)
                    {
                        _blockHasFailed = true;
                        // let the caller raise the failure exception.
                    }
                    else
                    {
                        BeginUploadBlock(blockData);
                    }
                }
            }
            finally
            {
                // Runs on success, failure and retry alike, so each BeginUploadBlock increment is
                // matched and a waiting Upload is woken.
                lock (_resetEvent)
                {
                    Interlocked.Decrement(ref _activeThreads);
                    _resetEvent.Set();
                }
            }
        }
    }
}
