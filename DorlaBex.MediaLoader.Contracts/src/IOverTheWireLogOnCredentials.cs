namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// User name and wire-ready password, ready to send at sign-in.
    /// </summary>
    public interface IOverTheWireLogOnCredentials
    {
        string UserName { get; }
        string OverTheWirePassword { get; }
    }
}
