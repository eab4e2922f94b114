// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
using System.IO;
using System.Net;

namespace Microsoft.Http
{
    /// <summary>
    /// The body of a response.
    /// </summary>
    public class HttpContent
    {
        private readonly HttpWebResponse response;
        private long? length;

        internal HttpContent(HttpWebResponse response)
        {
            this.response = response;
        }

        /// <summary>
        /// The body's length in bytes: the Content-Length the server sent, or else the number of
        /// bytes read from the body.
        /// </summary>
        public long GetLength()
        {
            if (length == null)
            {
                length = response.ContentLength >= 0 ? response.ContentLength : CountBody();
            }

            return length.Value;
        }

        private long CountBody()
        {
            long count = 0;
            var buffer = new byte[81920];
            using (Stream body = response.GetResponseStream())
            {
                int read;
                while ((read = body.Read(buffer, 0, buffer.Length)) > 0)
                {
                    count += read;
                }
            }

            return count;
        }
    }
}
