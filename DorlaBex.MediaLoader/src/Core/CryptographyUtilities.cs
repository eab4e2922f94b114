using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Password forms and tokens. The password is never sent as typed: the service receives its
    /// hash (the over-the-wire password), and stores that hash once more with a salt. Hashes are
    /// taken over the UTF-8 bytes of the text and written in Base64.
    /// </summary>
    public sealed class CryptographyUtilities : ICryptographyUtilities
    {
        private const int SaltLength = 16;

        /// <summary>
        /// A fresh random token for the station, prefixed with its id ("42:..."); no two calls
        /// give the same token.
        /// </summary>
        public string GenerateAccessToken(int stationId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", stationId,
                Hash(stationId.ToString(CultureInfo.InvariantCulture) + GenerateSalt(), PasswordHashMode.SHA256));
        }

        public string GenerateOverWirePassword(string password, PasswordHashMode passwordHashMode = PasswordHashMode.SHA256)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            return Hash(password, passwordHashMode);
        }

        /// <summary>
        /// The same for every call with the same station, so the database built for the station
        /// and the client that opens it agree.
        /// </summary>
        public string ClientDatabasePassword(int stationId)
        {
            return Hash(string.Format(CultureInfo.InvariantCulture, "station:{0}", stationId), PasswordHashMode.SHA256);
        }

        public string GenerateSalt()
        {
            var salt = new byte[SaltLength];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(salt);
        }

        /// <summary>
        /// The hash of the salt followed by the password.
        /// </summary>
        public string GenerateStoredPassword(string password, string salt)
        {
            if (password == null)
                throw new ArgumentNullException("password");
            if (salt == null)
                throw new ArgumentNullException("salt");

            return Hash(salt + password, PasswordHashMode.SHA256);
        }

        private static string Hash(string text, PasswordHashMode passwordHashMode)
        {
            HashAlgorithm algorithm;
            switch (passwordHashMode)
            {
                case PasswordHashMode.SHA256:
                    algorithm = SHA256.Create();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("passwordHashMode", passwordHashMode, "Unknown password hash mode.");
            }

            using (algorithm)
            {
                return Convert.ToBase64String(algorithm.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
