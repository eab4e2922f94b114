// Stand-in for the WCF REST Starter Kit's HTTP client (Microsoft.Http), with only the members
// this project calls, handing on to System.Net.HttpWebRequest.
namespace Microsoft.Http.Headers
{
    /// <summary>
    /// The value of an Authorization header, such as "Basic dXNlcjpwdw==", followed by any
    /// further parameters.
    /// </summary>
    public class Credential
    {
        private readonly string value;
        private readonly string[] parameters;

        public Credential(string value, string[] parameters)
        {
            this.value = value;
            this.parameters = parameters ?? new string[0];
        }

        public override string ToString()
        {
            return parameters.Length == 0 ? value : value + " " + string.Join(", ", parameters);
        }
    }
}
