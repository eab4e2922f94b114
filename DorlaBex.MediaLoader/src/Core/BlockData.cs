using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Data block data.
    /// </summary>
    public class BlockData
    {
        /// <summary>
        /// Kept private so callers only get copies through GetBuffer.
        /// </summary>
        private byte[] buffer;

        /// <summary>
        /// Gets the BLOB URI.
        /// </summary>
        /// <value>The BLOB URI.</value>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "WebRequest.Create takes its URI as a string parameter")]
        public string BlobUri { get; private set; }

        /// <summary>
        /// Gets the block id.
        /// </summary>
        /// <value>The block id.</value>
        public int BlockId { get; private set; }

        /// <summary>
        /// Gets the total blocks of this file,
        /// </summary>
        /// <value>The total blocks.</value>
        public int TotalBlocks { get; private set; }

        /// <summary>
        /// Gets the failed count.
        /// </summary>
        /// <value>The failed count.</value>
        public int FailedCount { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockData"/> class.
        /// </summary>
        /// <param name="blobUri">The blob URI.</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="blockId">The block id.</param>
        /// <param name="totalBlocks">The total blocks.</param>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", Justification = "WebRequest.Create takes its URI as a string parameter")]
        public BlockData(string blobUri, byte[] buffer, int blockId, int totalBlocks)
        {
            BlobUri = blobUri;
            this.buffer = buffer;
            BlockId = blockId;
            TotalBlocks = totalBlocks;
        }

        /// <summary>
        /// Gets the buffer.
        /// </summary>
        /// <returns></returns>
        public byte[] GetBuffer()
        {
            // A retried block sends a fresh copy, so a failed attempt cannot alter the data sent
            // on a retry.
            return (byte[])buffer.Clone();
        }

        /// <summary>
        /// Increment the number of failed attempts for this block.
        /// </summary>
        public void IncrementFailedCount()
        {
            // Not thread-safe, but only one attempt of a block runs at a time, so increments do
            // not overlap.
            FailedCount++;
        }
    }
}
