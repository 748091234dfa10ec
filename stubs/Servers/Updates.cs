// Stand-in for the update service (serviceLib.IService1.PluginUpdate, SOAP 1.1 over plain HTTP, at
// Common.UpdateServiceUri): keeps the calls it gets and offers the build a test gives it to callers whose ver is older.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace HostStub.Servers
{
    public sealed class Updates : HttpStandIn
    {
        private static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/", T = "http://tempuri.org/",
            A = "http://schemas.datacontract.org/2004/07/serviceLib";
        public int Version;
        public byte[] Build;
        public readonly List<XElement> Calls = new List<XElement>();

        protected override (int, byte[], string) Serve(HttpListenerRequest request, string body)
        {
            var call = XDocument.Parse(body).Descendants(T + "PluginUpdate").First();
            lock (Calls) Calls.Add(call);
            var newer = Build != null && Version > (int)call.Element(T + "ver");
            var reply = new XElement(S + "Envelope", new XElement(S + "Body", new XElement(T + "PluginUpdateResponse",
                new XElement(T + "PluginUpdateResult", newer ? new XElement(A + "File", Convert.ToBase64String(Build)) : null,
                    new XElement(A + "Version", Version))))).ToString();
            return (200, Encoding.UTF8.GetBytes(reply), "text/xml; charset=utf-8");
        }
    }
}
