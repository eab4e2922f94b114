/*
 * Holds a user name, password and environment type for IAuthenticationCredentials. The private
 * setters are only assigned in the constructor, so callers can read the values but never replace
 * them.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal class AuthenticationCredentials : IAuthenticationCredentials
    {

        public AuthenticationCredentials(string username, string password, EnvironmentType environment)
        {
            this.UserName = username;
            this.Password = password;
            this.Environment = environment;
        }


        #region IAuthenticationCredentials Members

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public EnvironmentType Environment { get; private set; }

        #endregion
    }
}
