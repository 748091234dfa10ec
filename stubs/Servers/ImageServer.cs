// Stand-in for the image addresses the plug-in downloads from (the host's image URLs, self.MyBaseUrl):
// an HTTP server on 127.0.0.1 that answers GET with the file stored at that path, 404 otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace HostStub.Servers
{
    public partial class ImageServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        /// <summary>Every request received, as "METHOD /path".</summary>
        public List<string> Requests { get; } = new List<string>();
        public string Url { get; }

        public ImageServer()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        /// <summary>Stores a file and answers its address.</summary>
        public string Put(string path, byte[] bytes)
        {
            lock (this) Files[path] = bytes;
            return Url + path;
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext c;
            try { c = listener.EndGetContext(result); listener.BeginGetContext(Serve, null); }
            catch { return; }
            var body = new StreamReader(c.Request.InputStream).ReadToEnd();
            byte[] reply;
            lock (this)
            {
                Requests.Add(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath);
                reply = Handle(c.Request.HttpMethod, c.Request.Url.AbsolutePath, body);
            }
            c.Response.StatusCode = reply == null ? 404 : 200;
            if (reply != null) c.Response.OutputStream.Write(reply, 0, reply.Length);
            c.Response.Close();
        }

        protected virtual byte[] Handle(string method, string path, string body) =>
            method == "GET" && Files.TryGetValue(path, out var file) ? file : null;

        public void Dispose() => listener.Close();
    }
}
