// Stand-in for the image addresses the plug-in downloads from (the host's image URLs, OrdersBase.MyBaseUrl):
// an HTTP server on 127.0.0.1 that answers GET with the file stored at that path, 404 otherwise.
using System.Collections.Generic;
using System.Net;

namespace HostStub.Servers
{
    public partial class ImageServer : HttpStandIn
    {
        private Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        /// <summary>Every request received, as "METHOD /path".</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Stores a file and answers its address.</summary>
        public string Put(string path, byte[] bytes)
        {
            lock (this) Files[path] = bytes;
            return Address + path;
        }

        protected override (int, byte[], string) Serve(HttpListenerRequest request, string body)
        {
            lock (this)
            {
                Requests.Add(request.HttpMethod + " " + request.Url.AbsolutePath);
                var reply = Handle(request.HttpMethod, request.Url.AbsolutePath, body);
                return (reply == null ? 404 : 200, reply, "application/octet-stream");
            }
        }

        protected virtual byte[] Handle(string method, string path, string body) =>
            method == "GET" && Files.TryGetValue(path, out var file) ? file : null;
    }
}
