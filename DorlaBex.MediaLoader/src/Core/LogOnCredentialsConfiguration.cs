using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The sign-in details kept between runs in the user's settings: the user name, whether to
    /// keep the password and, if so, its over-the-wire form (never the password as typed).
    /// </summary>
    public sealed class LogOnCredentialsConfiguration : ILogOnCredentialsConfiguration
    {
        private static readonly object firstRunLocker = new object();
        private static bool hasRun;

        public string UserName
        {
            get { return Settings.DefaultInstance.LogOnUserName; }
        }

        public string OverTheWirePassword
        {
            get { return Settings.DefaultInstance.LogOnOverTheWirePassword; }
        }

        public bool ShouldSavePassword
        {
            get { return Settings.DefaultInstance.LogOnShouldSavePassword; }
        }

        /// <summary>
        /// The password is kept only when asked to; otherwise a kept one is cleared.
        /// </summary>
        public IOverTheWireLogOnCredentials SetLogOnCredentials(string userName, string password, bool shouldSavePassword, ICryptographyUtilities crypto)
        {
            var overTheWirePassword = crypto.GenerateOverWirePassword(password);

            var settings = Settings.DefaultInstance;
            lock (settings)
            {
                settings.LogOnUserName = userName;
                settings.LogOnShouldSavePassword = shouldSavePassword;
                settings.LogOnOverTheWirePassword = shouldSavePassword ? overTheWirePassword : string.Empty;
                settings.Save();
            }

            return new OverTheWireLogOnCredentials(userName, overTheWirePassword);
        }

        /// <summary>
        /// True only the first time it is asked in this run of the program, so the kept
        /// credentials sign in by themselves at start but not after signing out.
        /// </summary>
        public bool CheckFirstRun()
        {
            lock (firstRunLocker)
            {
                var isFirstRun = !hasRun;
                hasRun = true;
                return isFirstRun;
            }
        }
    }
}
