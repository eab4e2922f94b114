// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
using System;
using System.Globalization;
using System.Net;

namespace Microsoft.Http
{
    /// <summary>
    /// The response to a request: its status and its body.
    /// </summary>
    public class HttpResponseMessage : IDisposable
    {
        private readonly HttpWebResponse response;

        internal HttpResponseMessage(HttpWebResponse response)
        {
            this.response = response;
            StatusCode = response.StatusCode;
            Content = new HttpContent(response);
        }

        public HttpStatusCode StatusCode { get; private set; }

        public HttpContent Content { get; private set; }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when the status is not 2xx.
        /// </summary>
        public void EnsureStatusIsSuccessful()
        {
            int status = (int)StatusCode;
            if (status < 200 || status > 299)
            {
                throw new ArgumentOutOfRangeException("StatusCode", StatusCode,
                    string.Format(CultureInfo.InvariantCulture, "The response status {0} ({1}) is not successful (2xx).", status, StatusCode));
            }
        }

        public void Dispose()
        {
            response.Close();
        }
    }
}
