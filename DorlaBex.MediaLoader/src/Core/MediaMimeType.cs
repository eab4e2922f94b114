/*
 * Resolves a MIME type from a file extension in three steps. A built-in table is searched first
 * with an ordinal, case-insensitive comparison. If no entry matches, the Windows registry is read
 * from the extension's key under HKEY_CLASSES_ROOT, and if that also gives nothing,
 * application/octet-stream is returned. The table holds both audio and video extensions, so video
 * files resolve through the same method despite its name. Extensions are expected with their
 * leading dot, as in the table's entries.
 */
namespace DorlaBex.MediaLoader.Core
{
    using System;
    using System.Globalization;
    using System.Linq;

    using Microsoft.Win32;

    // note - default mime type should be application/octet-stream. If no Mime match is found use this a default 
    public static class MediaMimeType
    {
        #region Constants and Fields

        /// <summary>
        /// Returned whenever neither the table nor the registry gives a non-empty value, so a value
        /// returned from the lookup is never null or empty.
        /// </summary>
        private const string DEFAULT_MIME_TYPE = @"application/octet-stream";

        /// <summary>
        /// Extension-to-type pairs are searched in array order and the first match wins. Several
        /// extensions share one type, such as .aif, .aifc, .aiff and .cdda all giving audio/aiff;
        /// that works because lookups only go from extension to type. An entry here takes
        /// precedence over whatever the registry holds for the same extension.
        /// </summary>
        private static MimeType[] mimeTypeLookup = new[]
                                                       {
                                                           new MimeType(".aa", @"audio/audible")
                                                          ,
                                                           new MimeType(".aac", @"audio/aac")
                                                          ,
                                                           new MimeType(".adts", @"audio/aac")
                                                          ,
                                                           new MimeType(".aif", @"audio/aiff")
                                                          ,
                                                           new MimeType(".aifc", @"audio/aiff")
                                                          ,
                                                           new MimeType(".aiff", @"audio/aiff")
                                                          ,
                                                           new MimeType(".amr", @"audio/amr")
                                                          ,
                                                           new MimeType(".au", @"audio/basic")
                                                          ,
                                                           new MimeType(".caf", @"audio/x-caf")
                                                          ,
                                                           new MimeType(".cdda", @"audio/aiff")
                                                          ,
                                                           new MimeType(".gsm", @"audio/x-gsm")
                                                          ,
                                                           new MimeType(".m3u", @"audio/mpegurl")
                                                          ,
                                                           new MimeType(".m4a", @"audio/m4a")
                                                          ,
                                                           new MimeType(".m4b", @"audio/m4b")
                                                          ,
                                                           new MimeType(".m4p", @"audio/m4p")
                                                          ,
                                                           new MimeType(".mid", @"audio/mid")
                                                          ,
                                                           new MimeType(".midi", @"audio/mid")
                                                          ,
                                                           new MimeType(".mp2", @"audio/mpeg")
                                                          ,
                                                           new MimeType(".mp3", @"audio/mpeg")
                                                          ,
                                                           new MimeType(".ogg", @"audio/ogg")
                                                          ,
                                                           new MimeType(".pls", @"audio/scpls")
                                                          ,
                                                           new MimeType(".rmi", @"audio/mid")
                                                          ,
                                                           new MimeType(".rmm", @"audio/x-pn-realaudio")
                                                          ,
                                                           new MimeType(".sd2", @"audio/x-sd2")
                                                          ,
                                                           new MimeType(".snd", @"audio/basic")
                                                          ,
                                                           new MimeType(".wav", @"audio/wav")
                                                          ,
                                                           new MimeType(".wave", @"audio/wav")
                                                          ,
                                                           new MimeType(".wax", @"audio/x-ms-wax")
                                                          ,
                                                           new MimeType(".wma", @"audio/x-ms-wma")
                                                          ,
                                                           new MimeType(".3g2", @"video/3gpp2")
                                                          ,
                                                           new MimeType(".3gp", @"video/3gpp")
                                                          ,
                                                           new MimeType(".3gp2", @"video/3gpp2")
                                                          ,
                                                           new MimeType(".3gpp", @"video/3gpp")
                                                          ,
                                                           new MimeType(".asf", @"video/x-ms-asf")
                                                          ,
                                                           new MimeType(".asx", @"video/x-ms-asf")
                                                          ,
                                                           new MimeType(".avi", @"video/avi")
                                                          ,
                                                           new MimeType(".dv", @"video/x-dv")
                                                          ,
                                                           new MimeType(".ivf", @"video/x-ivf")
                                                          ,
                                                           new MimeType(".m1v", @"video/mpeg")
                                                          ,
                                                           new MimeType(".m4v", @"video/m4v")
                                                          ,
                                                           new MimeType(".mov", @"video/quicktime")
                                                          ,
                                                           new MimeType(".mp2v", @"video/mpeg")
                                                          ,
                                                           new MimeType(".mp4", @"video/mp4")
                                                          ,
                                                           new MimeType(".mpa", @"video/mpeg")
                                                          ,
                                                           new MimeType(".mpe", @"video/mpeg")
                                                          ,
                                                           new MimeType(".mpeg", @"video/mpeg")
                                                          ,
                                                           new MimeType(".mpg", @"video/mpeg")
                                                          ,
                                                           new MimeType(".mqv", @"video/quicktime")
                                                          ,
                                                           new MimeType(".qt", @"video/quicktime")
                                                          ,
                                                           new MimeType(".wm", @"video/x-ms-wm")
                                                          ,
                                                           new MimeType(".wmv", @"video/x-ms-wmv")
                                                          ,
                                                           new MimeType(".wmx", @"video/x-ms-wmx")
                                                          ,
                                                           new MimeType(".wvx", @"video/x-ms-wvx")
                                                       };

        #endregion

        #region Public Methods

        /// <summary>
        /// Example: ".WMV" matches the ".wmv" entry ignoring case and returns video/x-ms-wmv. "wmv"
        /// without the dot matches no entry and goes to the registry key HKEY_CLASSES_ROOT\wmv
        /// instead. ".flac" is not in the table, so it returns the Content Type value under
        /// HKEY_CLASSES_ROOT\.flac if one is set, otherwise application/octet-stream.
        /// </summary>
        public static string ResolveAudioMimeType(string audioFileExtension)
        {
            // Linear scan over the whole table on each call; FirstOrDefault yields null when no
            // extension matches.
            string result =
                mimeTypeLookup.Where(x => string.Equals(x.mediaFileExtension, audioFileExtension, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.mimeType)
                    .FirstOrDefault();

            // Only extensions missing from the table reach the registry, so their result depends
            // on what the local machine has registered and can differ between machines; listing an
            // extension in the table fixes its type.
            if (string.IsNullOrEmpty(result))
            {
                // Registry.GetValue returns null when the key does not exist, and returns the
                // supplied null default when the key has no Content Type value. The as cast also
                // turns a non-string value into null, so all three cases reach the default below.
                result =
                    Registry.GetValue(
                        string.Format(CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\{0}", audioFileExtension)
                        , @"Content Type", null) as string;
            }

            // Also catches a registry Content Type that is present but empty, besides the null
            // cases above.
            return !string.IsNullOrEmpty(result) ? result : DEFAULT_MIME_TYPE;
        }

        #endregion

        #region Constructors

        // define a simple struct here to hold the mime type info
        private struct MimeType
        {
            /// <summary>
            /// Compared against the caller's extension, so it includes the leading dot.
            /// </summary>
            public string mediaFileExtension;
            public string mimeType;

            /// <summary>
            /// Plain value holder, filled only through this constructor in the table above.
            /// </summary>
            public MimeType(string @extension, string mimeType)
            {
                this.mediaFileExtension = @extension;
                this.mimeType = mimeType;
            }
        }

        #endregion
    }
}
