// Stand-in for the service's server (DravoDexServer): this file serves the REST part under
// /samvibeapi/: the sign-in (GET authenticate) and the client database downloads.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;

namespace DravoDexServer
{
    /// <summary>
    /// An HttpListener on http://*:PORT/samvibeapi/ (under Mono a 127.0.0.1 prefix collides with
    /// the ServiceHosts on the same port).
    /// </summary>
    public sealed class RestEndpoint : IDisposable
    {
        private const string APP_VERSION_HTTP_HEADER = "x-app-version";
        private const string BASE_PATH = "/samvibeapi/";
        private const string DATABASE_PATH = BASE_PATH + "clientdatabase/";

        private readonly HttpListener listener = new HttpListener();
        private readonly ServerData data;
        private readonly ClientDatabaseStore databases;
        private readonly ICryptographyUtilities crypto;
        private Thread thread;

        public RestEndpoint(int port, ServerData data, ClientDatabaseStore databases, ICryptographyUtilities crypto)
        {
            this.data = data;
            this.databases = databases;
            this.crypto = crypto;
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://*:{0}{1}", port, BASE_PATH));
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(() => Serve(listener, Handle)) { IsBackground = true, Name = "DravoDexServer REST" };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
            if (thread != null)
                thread.Join(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Hands each request of the listener to handle on the thread pool, until the listener
        /// is closed.
        /// </summary>
        internal static void Serve(HttpListener listener, Action<HttpListenerContext> handle)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod != "GET")
                    Send(response, HttpStatusCode.MethodNotAllowed, "Only GET is served here.");
                else if (string.Equals(path, BASE_PATH + "authenticate", StringComparison.OrdinalIgnoreCase))
                    Authenticate(context.Request, response);
                else if (path.StartsWith(DATABASE_PATH, StringComparison.OrdinalIgnoreCase))
                    SendDatabase(path.Substring(DATABASE_PATH.Length), response);
                else
                    Send(response, HttpStatusCode.NotFound, "Not found.");
            }
            catch (Exception ex)
            {
                // The client may close the connection before reading the body (as the client
                // database poll does); nothing is left to answer then.
                Console.Error.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, context.Request.Url, ex.Message);
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The sign-in: 412 for a client older than the minimum version, 401 for an unknown user
        /// or a wrong password, else 200; the user who signs in is the one the WCF calls act for.
        /// The password is the one sent over the wire, checked against the salted hash that the
        /// data file keeps.
        /// </summary>
        private void Authenticate(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (!data.IsSupported(request.Headers[APP_VERSION_HTTP_HEADER]))
            {
                Send(response, HttpStatusCode.PreconditionFailed, "Application update required.");
                return;
            }

            string userName, password;
            UserRecord user = null;
            if (TryReadBasic(request.Headers["Authorization"], out userName, out password))
                user = data.FindUser(userName);

            if (user == null || crypto.GenerateStoredPassword(password, user.Salt) != user.PasswordHash)
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"samvibeapi\"");
                Send(response, HttpStatusCode.Unauthorized, "Invalid username or password.");
                return;
            }

            data.SignedInUser = user.Name;
            Console.WriteLine("User {0} signed in.", user.Name);
            Send(response, HttpStatusCode.OK, string.Empty);
        }

        private void SendDatabase(string id, HttpListenerResponse response)
        {
            ClientDatabaseStore.PackageState state;
            byte[] zip;
            string error;
            if (!databases.TryGet(id.TrimEnd('/'), out state, out zip, out error) || state == ClientDatabaseStore.PackageState.Building)
            {
                Send(response, HttpStatusCode.NotFound, "The client database is not ready.");
            }
            else if (state == ClientDatabaseStore.PackageState.Failed)
            {
                Send(response, HttpStatusCode.InternalServerError, error);
            }
            else
            {
                response.StatusCode = (int)HttpStatusCode.OK;
                response.ContentType = "application/zip";
                response.ContentLength64 = zip.Length;
                response.OutputStream.Write(zip, 0, zip.Length);
            }
        }

        private static bool TryReadBasic(string authorization, out string userName, out string password)
        {
            userName = password = null;
            const string scheme = "Basic ";
            if (authorization == null || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                return false;

            string pair;
            try
            {
                pair = Encoding.ASCII.GetString(Convert.FromBase64String(authorization.Substring(scheme.Length).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }

            var colon = pair.IndexOf(':');
            if (colon < 0)
                return false;

            userName = pair.Substring(0, colon);
            password = pair.Substring(colon + 1);
            return true;
        }

        private static void Send(HttpListenerResponse response, HttpStatusCode status, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = (int)status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
