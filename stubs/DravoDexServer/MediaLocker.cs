// Stand-in for the service's server (DravoDexServer): this file is the media locker's blob store.
// It takes the blocks of an upload by HTTP PUT (the storage Put Block operation,
// ?...&comp=block&blockId=BASE64, answered 201) under /medialocker/, and joins them into the file
// when the upload service commits the upload.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DravoDexServer
{
    /// <summary>
    /// An HttpListener on http://*:PORT/medialocker/ beside the REST endpoint and the ServiceHosts.
    /// An upload's address carries a signature handed out by <see cref="Open"/>; blocks put to an
    /// address that was not opened, or with another signature, are refused (403).
    /// </summary>
    public sealed class MediaLocker : IDisposable
    {
        public const string BASE_PATH = "/medialocker/";

        private readonly HttpListener listener = new HttpListener();
        private readonly object locker = new object();
        private readonly Dictionary<string, PendingUpload> uploads = new Dictionary<string, PendingUpload>(StringComparer.OrdinalIgnoreCase);
        private Thread thread;

        public MediaLocker(int port)
        {
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://*:{0}{1}", port, BASE_PATH));
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(() => RestEndpoint.Serve(listener, Handle)) { IsBackground = true, Name = "DravoDexServer media locker" };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
            if (thread != null)
                thread.Join(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Begins (or begins again) the upload of a media item's file and returns the blob address
        /// its blocks are put to, on the host the client called.
        /// </summary>
        public string Open(Uri host, int stationId, Guid mediaItemId)
        {
            var bytes = new byte[16];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(bytes);
            }

            var signature = string.Concat(bytes.Select(x => x.ToString("x2", CultureInfo.InvariantCulture)));
            var path = BlobPath(stationId, mediaItemId);
            lock (locker)
            {
                uploads[path] = new PendingUpload(signature);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}{2}?sig={3}", host.Scheme, host.Authority, path, signature);
        }

        /// <summary>
        /// Ends an upload: its blocks 0 to totalBlocks - 1 joined in the order of their ids.
        /// Throws when the upload was not opened or a block is missing.
        /// </summary>
        public byte[] Commit(int stationId, Guid mediaItemId, int totalBlocks)
        {
            PendingUpload upload;
            var path = BlobPath(stationId, mediaItemId);
            lock (locker)
            {
                if (!uploads.TryGetValue(path, out upload))
                    throw new InvalidOperationException("The upload was not initialized.");

                uploads.Remove(path);
            }

            var missing = Enumerable.Range(0, totalBlocks).Where(x => !upload.Blocks.ContainsKey(x)).ToList();
            if (missing.Count > 0)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The upload lacks {0} of its {1} blocks.", missing.Count, totalBlocks));

            using (var file = new MemoryStream())
            {
                foreach (var block in upload.Blocks.Where(x => x.Key < totalBlocks))
                    file.Write(block.Value, 0, block.Value.Length);

                return file.ToArray();
            }
        }

        internal static string BlobPath(int stationId, Guid mediaItemId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}/{2:N}", BASE_PATH, stationId, mediaItemId);
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                response.StatusCode = (int)PutBlock(request);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0} {1}: {2}", request.HttpMethod, request.Url, ex.Message);
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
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
        /// The Put Block operation: PUT {blob address}&amp;comp=block&amp;blockId=BASE64 with the
        /// block as the body; the block id is the Base64 of the block's number, zero-padded.
        /// </summary>
        private HttpStatusCode PutBlock(HttpListenerRequest request)
        {
            if (request.HttpMethod != "PUT")
                return HttpStatusCode.MethodNotAllowed;

            int blockId;
            var blockIdText = request.QueryString["blockId"];
            if (request.QueryString["comp"] != "block" || blockIdText == null || !TryReadBlockId(blockIdText, out blockId))
                return HttpStatusCode.BadRequest;

            byte[] content;
            using (var body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                content = body.ToArray();
            }

            lock (locker)
            {
                PendingUpload upload;
                if (!uploads.TryGetValue(request.Url.AbsolutePath, out upload) || upload.Signature != request.QueryString["sig"])
                    return HttpStatusCode.Forbidden;

                upload.Blocks[blockId] = content;
            }

            return HttpStatusCode.Created;
        }

        private static bool TryReadBlockId(string text, out int blockId)
        {
            blockId = 0;
            try
            {
                return int.TryParse(Encoding.UTF8.GetString(Convert.FromBase64String(text)), NumberStyles.None, CultureInfo.InvariantCulture, out blockId);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private sealed class PendingUpload
        {
            public PendingUpload(string signature)
            {
                Signature = signature;
                Blocks = new SortedDictionary<int, byte[]>();
            }

            public string Signature { get; private set; }

            public SortedDictionary<int, byte[]> Blocks { get; private set; }
        }
    }
}
