namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Category of background work, used to tell tasks apart.
    /// </summary>
    public enum AsyncTaskType
    {
        // Database Write
        DatabaseWrite, 

        // Synchronization 
        DatabaseSync, 

        // Media File Download 
        MediaSync
    }
}
