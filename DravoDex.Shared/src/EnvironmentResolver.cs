using System;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DravoDex.Shared.Utilities
{
    /// <summary>
    /// Reads the service environment off a formatted user name ("name:environment").
    /// </summary>
    public static class EnvironmentResolver
    {
        /// <summary>
        /// Resolves the environment named after the first colon of the user name, ignoring case
        /// ("bob:sandbox" gives Sandbox). A name without a suffix, or with a leading colon (which
        /// then belongs to the name), gives Production; a suffix that names no environment gives
        /// Local, the host that any unlisted environment falls back to.
        /// </summary>
        /// <param name="formattedUserName">The user name as typed.</param>
        /// <returns>The environment.</returns>
        public static EnvironmentType GetEnvironment(string formattedUserName)
        {
            var separator = formattedUserName.IndexOf(':');
            if (separator <= 0)
            {
                return EnvironmentType.Production;
            }

            var suffix = formattedUserName.Substring(separator + 1);
            var name = Enum.GetNames(typeof(EnvironmentType)).FirstOrDefault(x => string.Equals(x, suffix, StringComparison.OrdinalIgnoreCase));

            return name == null ? EnvironmentType.Local : (EnvironmentType)Enum.Parse(typeof(EnvironmentType), name);
        }

        /// <summary>
        /// The prefix of the folder that holds a station's local database in the environment:
        /// none for Production, else the environment's name and an underscore ("Sandbox_"), so
        /// each environment keeps its own copy.
        /// </summary>
        /// <param name="environment">The environment.</param>
        /// <returns>The folder name prefix.</returns>
        public static string Prefix(EnvironmentType environment)
        {
            return environment == EnvironmentType.Production ? string.Empty : environment + "_";
        }
    }
}
