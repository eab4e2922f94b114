/*
 * Offers string helpers for XML-bound text and length limits. The two cleanup methods walk the
 * original string and strip control characters, surrogate code units and one extra character from
 * a StringBuilder copy; the second also turns line feeds and carriage returns into spaces.
 * TrimConstrainStringLength trims text and cuts it to a maximum length.
 */
using System.Text;
using System;

namespace MediaLoader.Model
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns true for 0x263A alone, and callers remove any character for which it returns
        /// true.
        /// </summary>
        private static bool CheckIfCharacterIsLegal(char characterToCheck)
        {
            var retVal = false;

            if (characterToCheck == 0x263A)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Removes invalid xml characters from a string.
        /// </summary>
        public static string RemoveIllegalXmlCharacters(this string workingValue)
        {
            string retVal = null;

            // Null input gives null back; an empty string gives an empty string.
            if (workingValue != null)
            {
                StringBuilder sb = new StringBuilder(workingValue);
                // The loop reads the original string while edits go to the builder, so removals
                // never disturb iteration; each Replace drops every copy of that character at
                // once.
                foreach (char illegalXmlChar in workingValue)
                {
                    char c = illegalXmlChar;

                    // Tab (0x09), line feed (0x0A) and carriage return (0x0D) fall outside these
                    // ranges and are kept.
                    if (
                        // 0 - 8
                        (c >= 0x0000 && c <= 0x0008)
                        // 11 - 12
                        || (c >= 0x000B && c <= 0x000C)
                        // 14 – 31
                        || (c >= 0x000E && c <= 0x001F)
                        // 0xD800 and 0xDFFF
                        || (c >= 0xD800 && c <= 0xDFFF)
                        || (c > 0xFFFF)
                        || (CheckIfCharacterIsLegal(c))
                    )
                    {
                        sb = sb.Replace(illegalXmlChar.ToString(), string.Empty);
                    }
                }
                retVal = sb.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Removes invalid xml characters from a string including carriage returns
        /// </summary>
        public static string RemoveIllegalXmlCharactersIncludingCarriageReturn(this string workingValue)
        {
            string retVal = null;

            if (workingValue != null)
            {
                StringBuilder sb = new StringBuilder(workingValue);
                foreach (char illegalXmlChar in workingValue)
                {
                    char c = illegalXmlChar;

                    if (
                        // 0 - 8
                        (c >= 0x0000 && c <= 0x0008)
                        // 0xA --> \n New Line
                        || (c >= 0x000A && c <= 0x000C)
                        // 0xD --> \r Carriage Return  
                        || (c >= 0x000D && c <= 0x001F)
                        // 0xD800 and 0xDFFF
                        || (c >= 0xD800 && c <= 0xDFFF)
                        || (c > 0xFFFF)
                        || (CheckIfCharacterIsLegal(c))
                    )
                    {
                        // Line breaks become spaces so words on separate lines stay apart:
                        // "a\r\nb" becomes "a  b" with two spaces. Tab is still kept.
                        if (c == 0x000A || c == 0x000D)
                        {
                            sb = sb.Replace(illegalXmlChar.ToString(), " ");
                        }

                        else
                        {
                            sb = sb.Replace(illegalXmlChar.ToString(), string.Empty);
                        }
                    }
                }
                retVal = sb.ToString();
            }
            return retVal;
        }

        public static string TrimConstrainStringLength(this string inputString, int length)
        {
            string resultString = null;
            // Null and empty input both return null, so an empty string becomes null;
            // whitespace-only input trims to an empty string instead.
            if (!String.IsNullOrEmpty(inputString))
            {
                resultString = inputString.Trim();
                // The limit applies after trimming: "  abcdef " with length 4 gives "abcd".
                if (resultString.Length > length)
                    resultString = resultString.Substring(0, length);
            }
            return resultString;
        }
    }
}
