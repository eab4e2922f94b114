// Stand-in for the service's server (DravoDexServer): this file is its command line.
using System;
using System.Globalization;
using System.Threading;
using DorlaBex.MediaLoader.Core;

namespace DravoDexServer
{
    /// <summary>
    /// DravoDexServer --port N --data FILE serves until Ctrl+C;
    /// DravoDexServer --hash-password PASSWORD prints a user's salt and passwordHash for the data
    /// file.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string dataFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    case "--data":
                        dataFile = args[i + 1];
                        break;
                    case "--hash-password":
                        PrintPasswordHash(args[i + 1]);
                        return 0;
                }
            }

            if (port <= 0 || dataFile == null)
            {
                Console.Error.WriteLine("Usage: DravoDexServer --port N --data FILE | --hash-password PASSWORD");
                return 2;
            }

            using (var stopped = new ManualResetEvent(false))
            using (var server = new StandInServer())
            {
                server.Start(port, dataFile);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };

                Console.WriteLine("Serving {0} on {1} (LocalApiUrl); Ctrl+C stops.", dataFile, server.BaseAddress);
                stopped.WaitOne();
                server.Stop();
            }

            return 0;
        }

        /// <summary>
        /// The attributes of a user entry: a new salt and the hash that the sign-in checks, taken
        /// over the password as the client sends it over the wire.
        /// </summary>
        private static void PrintPasswordHash(string password)
        {
            var crypto = new CryptographyUtilities();
            var salt = crypto.GenerateSalt();
            var hash = crypto.GenerateStoredPassword(crypto.GenerateOverWirePassword(password), salt);
            Console.WriteLine("salt=\"{0}\" passwordHash=\"{1}\"", salt, hash);
        }
    }
}
