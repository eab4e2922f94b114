namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The storage quota of the station and how much of it the library uses, in bytes; a
    /// negative limit means unlimited.
    /// </summary>
    internal sealed class StorageUsageInformation
    {
        public StorageUsageInformation(long? limit, long? used)
        {
            Limit = limit;
            Used = used;
        }

        public long? Limit { get; private set; }

        public long? Used { get; private set; }
    }
}
