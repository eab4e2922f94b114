namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A supported file extension (with its leading dot) and its description.
    /// </summary>
    public sealed class FileExtInfo
    {
        public FileExtInfo(string ext, string description)
        {
            Ext = ext;
            Description = description;
        }

        public string Ext { get; private set; }

        public string Description { get; private set; }
    }
}
