namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The product a build is branded as; it picks the service host and the per-user folders.
    /// </summary>
    public enum ProductType
    {
        Standard,
        Triton,
        Briretec,
        Tdi
    }
}
