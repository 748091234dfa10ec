// A plain HTTP server on 127.0.0.1 at a free port, for the outside services' stand-ins: each request's
// body goes to Answer, whose result is the reply.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HostStub
{
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string contentType;
        public string Uri { get; }

        protected HttpStandIn(string contentType)
        {
            this.contentType = contentType;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Uri = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Uri);
            listener.Start();
            new Thread(() => { try { while (true) Serve(listener.GetContext()); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        protected abstract string Answer(string body);

        private void Serve(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
            var reply = Encoding.UTF8.GetBytes(Answer(body));
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
