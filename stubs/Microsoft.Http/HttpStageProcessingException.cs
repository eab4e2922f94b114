// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
using System;

namespace Microsoft.Http
{
    /// <summary>
    /// Raised when a request gets no response (connection refused, name not resolved, timeout).
    /// </summary>
    [Serializable]
    public class HttpStageProcessingException : Exception
    {
        public HttpStageProcessingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
