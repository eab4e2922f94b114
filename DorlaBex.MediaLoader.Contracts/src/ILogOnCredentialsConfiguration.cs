/*
 * Stored log-on settings; SetLogOnCredentials takes the plain password plus an
 * ICryptographyUtilities, and returns over-the-wire credentials.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface ILogOnCredentialsConfiguration
    {
        string UserName { get; }
        string OverTheWirePassword { get; }
        bool ShouldSavePassword { get; }
        IOverTheWireLogOnCredentials SetLogOnCredentials(string userName, string password, bool shouldSavePassword, ICryptographyUtilities crypto);
        bool CheckFirstRun();
    }
}
