// Base of the outside services' stand-ins: a small HTTP server on 127.0.0.1 (a free port) that hands each
// request with its JSON body to Handle, one at a time, and answers Handle's status and reply as JSON.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public abstract class JsonServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The base address (http://127.0.0.1:port) for the setting the plug-in reads.</summary>
        public string Address { get; }

        protected JsonServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                (int status, object reply) answer;
                try { answer = Handle(context.Request, body.Length == 0 ? new JObject() : JObject.Parse(body)); }
                catch (Exception e) { answer = (500, new { error = e.Message }); }
                // Dates as "\/Date(ms)\/", the form the plug-in's DataContract readers take.
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer.reply, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat }));
                context.Response.StatusCode = answer.status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        protected abstract (int status, object reply) Handle(HttpListenerRequest request, JObject body);

        public void Dispose() => listener.Close();
    }
}
