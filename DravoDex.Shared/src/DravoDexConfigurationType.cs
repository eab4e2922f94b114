namespace DravoDex.Shared.Utilities
{
    /// <summary>
    /// Which endpoint configuration a service client is built from.
    /// </summary>
    public enum DravoDexConfigurationType
    {
        DefaultConfiguration,
        FileDownloadConfiguration
    }
}
