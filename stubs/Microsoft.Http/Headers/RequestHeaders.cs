// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
using System.Collections.Generic;

namespace Microsoft.Http.Headers
{
    /// <summary>
    /// The headers an <see cref="Microsoft.Http.HttpClient"/> sends with every request.
    /// </summary>
    public class RequestHeaders
    {
        private readonly List<KeyValuePair<string, string>> added = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Sent as the Authorization header.
        /// </summary>
        public Credential Authorization { get; set; }

        /// <summary>
        /// Adds a header sent with every request.
        /// </summary>
        public void Add(string name, string value)
        {
            added.Add(new KeyValuePair<string, string>(name, value));
        }

        internal IEnumerable<KeyValuePair<string, string>> Added
        {
            get { return added; }
        }
    }
}
