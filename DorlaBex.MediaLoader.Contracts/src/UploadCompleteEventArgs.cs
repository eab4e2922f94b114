using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The media item whose upload finished.
    /// </summary>
    public class UploadCompleteEventArgs : EventArgs
    {
        public UploadCompleteEventArgs(Guid mediaItemId)
        {
            MediaItemId = mediaItemId;
        }

        public Guid MediaItemId { get; private set; }
    }
}
