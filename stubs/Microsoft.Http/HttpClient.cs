// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
using System;
using System.Net;
using Microsoft.Http.Headers;

namespace Microsoft.Http
{
    /// <summary>
    /// Sends GET requests to a base address with a set of default headers.
    /// </summary>
    public class HttpClient : IDisposable
    {
        private readonly Uri baseAddress;

        public HttpClient(string baseAddress)
        {
            this.baseAddress = new Uri(baseAddress, UriKind.Absolute);
            DefaultHeaders = new RequestHeaders();
        }

        /// <summary>
        /// Headers sent with every request.
        /// </summary>
        public RequestHeaders DefaultHeaders { get; private set; }

        /// <summary>
        /// GETs the base address.
        /// </summary>
        public HttpResponseMessage Get()
        {
            return Send(baseAddress);
        }

        /// <summary>
        /// GETs an address relative to the base address. A response with any status code is
        /// returned; only a failure to get a response throws <see cref="HttpStageProcessingException"/>.
        /// </summary>
        public HttpResponseMessage Get(string uri)
        {
            return Send(new Uri(baseAddress, uri));
        }

        private HttpResponseMessage Send(Uri address)
        {
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "GET";
            if (DefaultHeaders.Authorization != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = DefaultHeaders.Authorization.ToString();
            }

            foreach (var header in DefaultHeaders.Added)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            try
            {
                return new HttpResponseMessage((HttpWebResponse)request.GetResponse());
            }
            catch (WebException ex)
            {
                // A status outside 2xx still is a response; the caller reads its StatusCode.
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    return new HttpResponseMessage(response);
                }

                throw new HttpStageProcessingException("The request to " + address + " failed: " + ex.Message, ex);
            }
        }

        public void Dispose()
        {
        }
    }
}
