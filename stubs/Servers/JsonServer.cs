// The JSON services' stand-ins: each request's JSON body goes to Handle, and Handle's status and reply are
// answered as JSON (a failure in Handle is a 500 with its message).
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public abstract class JsonServer : HttpStandIn
    {
        protected override (int, byte[], string) Serve(HttpListenerRequest request, string body)
        {
            (int status, object reply) answer;
            try { answer = Handle(request, body.Length == 0 ? new JObject() : JObject.Parse(body)); }
            catch (Exception e) { answer = (500, new { error = e.Message }); }
            // Dates as "\/Date(ms)\/", the form the plug-in's DataContract readers take.
            var json = JsonConvert.SerializeObject(answer.reply, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat });
            return (answer.status, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        protected abstract (int status, object reply) Handle(HttpListenerRequest request, JObject body);
    }
}
