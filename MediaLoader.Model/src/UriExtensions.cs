/*
 * Limits a URI to a maximum length, returning null when it is absent, too long or malformed.
 */
using System;

namespace MediaLoader.Model 
{
    public static class UriExtensions
    {
        public static Uri ContrainUriLength(this Uri inputUri, int length)
        {
            Uri returnValue = null;

            // The length check is strict: with a limit of 10, a 10-character AbsoluteUri yields
            // null.
            if (inputUri != null && inputUri.AbsoluteUri.Length < length && Uri.IsWellFormedUriString(inputUri.AbsoluteUri, UriKind.Absolute))
            {
                returnValue = new Uri(inputUri.AbsoluteUri);
            }

            return returnValue;
        }
    }
}
