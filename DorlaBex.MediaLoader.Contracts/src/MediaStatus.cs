namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Upload state of a media item. A new item is ready to upload (Normal, Active and Approved are one value); Uploaded items are available to the station.
    /// </summary>
    public enum MediaStatus
    {
        Normal = 0,
        Active = Normal,
        Approved = Normal,
        Uploaded = 300,
        Available = Uploaded,
        Failed = 400,
        DrmProtected = 500
    }
}
