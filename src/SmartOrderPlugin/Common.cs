/*
 * Reports which restaurant and point of sale the plugin runs on and asks a SOAP update service for
 * a newer build. RestInfo must run first, since CheckForUpdate sends the ids it stores, and these
 * are empty strings until then. CheckForUpdate builds the SOAP 1.1 envelope by hand, posts it with
 * WebClient, reads the PluginUpdateResult element into a PluginUpdate and writes any returned
 * bytes to Plugin.new_plugin.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Reactive;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.Organization;
using serviceLib;

namespace SmartOrderPlugin
{
    public abstract class Common
    {
        internal static Common sharedInstance;

        /// <summary>Address of the update service (serviceLib.IService1, SOAP 1.1 over HTTP).</summary>
        public static string UpdateServiceUri = Plugin.CloudServer + "/Service1.svc";
        private static string restaurant = "", cashId = "";

        public static void RestInfo(IRestaurant rest, ITerminalsGroup group, IPointOfSale pos)
        {
            restaurant = rest.Id.ToString();
            cashId = pos.Id.ToString();
        }

        /// <summary>Asks the update service for a newer build and leaves it where ReportOnCafeSession installs it.</summary>
        public static void CheckForUpdate()
        {
            try
            {
                XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", t = "http://tempuri.org/";
                var call = new XElement(s + "Envelope", new XElement(s + "Body", new XElement(t + "PluginUpdate",
                    new XElement(t + "restaurant", restaurant), new XElement(t + "cashid", cashId), new XElement(t + "pluginType", 0),
                    new XElement(t + "ver", Assembly.GetExecutingAssembly().GetName().Version.Build),
                    new XElement(t + "pluginVersion", Plugin.PluginVersion), new XElement(t + "iikoVersion", Plugin.POSVersion))));
                string reply;
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                    client.Headers["SOAPAction"] = "\"http://tempuri.org/IService1/PluginUpdate\"";
                    reply = client.UploadString(UpdateServiceUri, call.ToString());
                }
                // The serializer takes the result element's own name and namespace as its root, so
                // it reads that element directly; First throws if the reply lacks it.
                var update = (PluginUpdate)new DataContractSerializer(typeof(PluginUpdate), "PluginUpdateResult", t.NamespaceName)
                    .ReadObject(XDocument.Parse(reply).Descendants(t + "PluginUpdateResult").First().CreateReader());
                // A null File makes the comparison false, so nothing is written when the payload
                // is absent or empty.
                if (update.File?.Length > 0)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Plugin.new_plugin));
                    File.WriteAllBytes(Plugin.new_plugin, update.File);
                }
            }
            catch (Exception e)
            {
                Plugin.Log("SmartOrderPlugin::CheckForUpdate Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        public static void RunAsAdmin(string plu)
        {
            // The runas verb requests elevation, which Windows only honours through the shell,
            // hence UseShellExecute.
            Process.Start(new ProcessStartInfo(plu) { Verb = "runas", UseShellExecute = true });
        }
    }
}
