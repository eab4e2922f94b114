using System;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Where a media item or playlist is: the location as given and, for a file path, the file.
    /// </summary>
    public sealed class MediaLocationInfo
    {
        public MediaLocationInfo(string mediaLocation)
        {
            RawMediaLocation = mediaLocation;

            Uri uri;
            if (!string.IsNullOrEmpty(mediaLocation)
                && Uri.TryCreate(mediaLocation, UriKind.Absolute, out uri)
                && uri.IsFile)
            {
                FileMediaLocation = new FileInfo(uri.LocalPath);
                IsNetworkFile = uri.IsUnc;
                IsLocalFile = !uri.IsUnc;
            }
            else if (!string.IsNullOrEmpty(mediaLocation)
                && !Uri.TryCreate(mediaLocation, UriKind.Absolute, out uri)
                && mediaLocation.IndexOfAny(Path.GetInvalidPathChars()) < 0)
            {
                // A relative path is a file below the current folder.
                FileMediaLocation = new FileInfo(Path.GetFullPath(mediaLocation));
                IsLocalFile = true;
            }
        }

        public MediaLocationInfo(FileInfo file)
            : this(file.FullName)
        {
        }

        /// <summary>
        /// The location as it was given.
        /// </summary>
        public string RawMediaLocation { get; private set; }

        /// <summary>
        /// The file, when the location is a local or network file path; otherwise null.
        /// </summary>
        public FileInfo FileMediaLocation { get; private set; }

        public bool IsLocalFile { get; private set; }

        /// <summary>
        /// True for a UNC path (\\server\share\...).
        /// </summary>
        public bool IsNetworkFile { get; private set; }

        public override string ToString()
        {
            return RawMediaLocation;
        }
    }
}
