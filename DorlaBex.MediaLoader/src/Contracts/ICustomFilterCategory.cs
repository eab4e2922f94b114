namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A user-created category whose media items come from a filter over the library; Cleanup
    /// detaches it from the library when it is deleted.
    /// </summary>
    internal interface ICustomFilterCategory : ICategoryWithMediaItems, ICleanup
    {
    }
}
