/*
 * Holds an API version string and four application Version values, each read and written under one
 * shared lock, and compares the API version with a version string taken from a header. The lock
 * makes each single get or set atomic. Reading two properties does not give a consistent pair if
 * another thread writes between the two reads.
 */
namespace DorlaBex.MediaLoader.Core
{
    using System;

    public sealed class VersionInfo
    {
        private string mediaLockerApiVersion;
        private Version applicationUpdateMinimumVersion;
        private Version applicationUpdateCurrentVersion;
        private Version applicationUpdateLastIgnoredVersion;
        private Version applicationCurrentVersion;
        /// <summary>
        /// Created in the constructor and shared by all five properties.
        /// </summary>
        private object locker;

        public string MediaLockerApiVersion
        {
            get
            {
                lock (locker)
                {
                    return mediaLockerApiVersion;
                }
            }
            set
            {
                lock (locker)
                {
                    mediaLockerApiVersion = value;
                }
            }
        }

        public Version ApplicationUpdateMinimumVersion
        {
            get
            {
                lock (locker)
                {
                    return applicationUpdateMinimumVersion;
                }
            }
            set
            {
                lock (locker)
                {
                    applicationUpdateMinimumVersion = value;
                }
            }
        }

        public Version ApplicationUpdateCurrentVersion
        {
            get
            {
                lock (locker)
                {
                    return applicationUpdateCurrentVersion;
                }
            }
            set
            {
                lock (locker)
                {
                    applicationUpdateCurrentVersion = value;
                }
            }
        }

        public Version ApplicationUpdateLastIgnoredVersion
        {
            get
            {
                lock (locker)
                {
                    return applicationUpdateLastIgnoredVersion;
                }
            }
            set
            {
                lock (locker)
                {
                    applicationUpdateLastIgnoredVersion = value;
                }
            }
        }

        public Version ApplicationCurrentVersion
        {
            get
            {
                lock (locker)
                {
                    return applicationCurrentVersion;
                }
            }
            set
            {
                lock (locker)
                {
                    applicationCurrentVersion = value;
                }
            }
        }

        public VersionInfo()
        {
            locker = new object();
        }

        /// <summary>
        /// Returns a negative number, zero or a positive number as the stored API version sorts
        /// before, equal to or after the header, comparing character by character with case
        /// ignored. This is text order, not numeric order: "1.10" against "1.9" is negative because
        /// '1' sorts before '9'.
        /// </summary>
        public int MediaLockerApiVersionCompare(string headerVersion)
        {
            // Null is mapped to an empty string, so null and empty headers compare alike. If the
            // stored version is null, string.Compare puts it before any header, including an empty
            // one.
            string cleanHeaderVersion = string.IsNullOrEmpty(headerVersion) ?
                string.Empty : headerVersion;

            // MediaLockerApiVersion is always greater than cleanHeaderVersion
            // if the cleanHeaderVersion == string.empty
            return string.Compare(MediaLockerApiVersion, cleanHeaderVersion,
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
