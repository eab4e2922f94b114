namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The service installation a user signs in to, named by the suffix of the user name
    /// ("name:sandbox"); a plain name means Production.
    /// </summary>
    public enum EnvironmentType
    {
        Production,
        Local,
        Sandbox,
        Backup,
        Mock,
        MockStation
    }
}
