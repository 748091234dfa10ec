// The base of the outside services' stand-ins: a plain HTTP server on 127.0.0.1 at a free port that hands
// each request with its body to Serve, one at a time, and answers Serve's status, bytes and content type.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HostStub.Servers
{
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The base address (http://127.0.0.1:port) for the setting the plug-in reads.</summary>
        public string Address { get; }

        protected HttpStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }   // disposed
                try { Reply(context); } catch (Exception) { context.Response.Abort(); }
            }
        }

        protected abstract (int status, byte[] reply, string contentType) Serve(HttpListenerRequest request, string body);

        private void Reply(HttpListenerContext context)
        {
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var (status, reply, contentType) = Serve(context.Request, body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            if (reply != null) context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
