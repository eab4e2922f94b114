/*
 * Holder for a user name and an over-the-wire password, both set once in the constructor; private
 * setters keep them unchanged afterwards.
 */
namespace DorlaBex.MediaLoader.Core
{
    #region Using Directives

    using DorlaBex.MediaLoader.Contracts;

    #endregion

    public sealed class OverTheWireLogOnCredentials : IOverTheWireLogOnCredentials
    {
        #region Auto-Properties

        public string UserName { get; private set; }

        public string OverTheWirePassword { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// No checks are made, so null or empty values are stored as given.
        /// </summary>
        public OverTheWireLogOnCredentials(string userName, string overTheWirePassword)
        {
            this.UserName = userName;
            this.OverTheWirePassword = overTheWirePassword;
        }

        #endregion
    }
}
