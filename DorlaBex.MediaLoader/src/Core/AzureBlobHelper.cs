/*
 * Uploads one block of a block blob to Azure Storage over plain HTTP. It builds the block URI from
 * a caller-supplied base URI, sends the required date and version headers, and writes the bytes
 * with a PUT. Block IDs are zero-padded decimal numbers, Base64-encoded.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Specialized;

namespace DorlaBex.MediaLoader.Core
{
    internal static class AzureBlobHelper
    {
        #region Private Constants.
        /// <summary>
        /// Storage service version sent as the x-ms-version header on every block upload.
        /// </summary>
        private const string x_ms_version = "2011-08-18";
        #endregion

        /// <summary>
        /// 131072 bytes, that is 128 × 1024.
        /// </summary>
        public const int DefaultBlockSize = 131072; // 128K

        #region Public Methods.
        /// <summary>
        /// The block query parameters are appended with "&amp;", so baseUri must already contain a
        /// query string. Returns true only for 201 Created. Error statuses come out of GetResponse
        /// as a WebException rather than as false.
        /// </summary>
        public static bool UploadBlock(string baseUri, byte[] blockContents, int blockId)
        {
            bool result = false;
            // Construct the URI
            string requestUri = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}&comp=block&blockId={1}",
                baseUri, FormatBase64BlockId(blockId));
            // Create the PUT http request
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUri);
            // Must send Date and version headers
            // https://msdn.microsoft.com/en-us/library/azure/dd179451.aspx
            NameValueCollection headers = new NameValueCollection();
            // Date
            DateTime now = DateTime.UtcNow;
            // The "R" format gives the RFC 1123 form that the x-ms-date header expects.
            headers.Add("x-ms-date", string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:R}", now)); 
            // Version
            headers.Add("x-ms-version", x_ms_version);

            request.Headers.Add(headers);
            request.ContentLength = blockContents.Length;
            request.Method = "PUT";
            // Write the block up
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(blockContents, 0, blockContents.Length);
            }
            // Must get response to finish
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                result = response.StatusCode.Equals(HttpStatusCode.Created);
            }
            // Return result
            return result;
        }
        #endregion

        #region Private methods.
        /// <summary>
        /// Pads to five digits, so 42 becomes "00042". This keeps all block IDs of a blob the same
        /// length, which the service requires. IDs above 99999 get six digits.
        /// </summary>
        private static string FormatBlockId(int blockId)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:D5}", blockId);
        }

        private static string FormatBase64BlockId(int blockId)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(FormatBlockId(blockId)));
        }
        #endregion       
    }
}
