namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Reports how many bytes of an upload have been sent.
    /// </summary>
    public delegate void UploadProgressCallback(long currentValue, long maxValue);
}
