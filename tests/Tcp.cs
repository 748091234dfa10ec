/*
 * Acts as a waiter's device: it sends one XML request batch over TCP to the plug-in's listener and
 * turns the zipped reply back into ClientResponse objects. SendRaw starts the listener the first
 * time it is needed and reads the port the listener actually bound. Send and Ask build on SendRaw,
 * and the Json extension reads the JSON payload of one response.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using OrderSyncCore;
using SmartOrderPlugin;

// A waiter's device: one message over 127.0.0.1 to the plug-in's listener, started as MainAsync starts it (RunPlugin).
static class Tcp
{
    /// <summary>
    /// One Plugin is created lazily and reused, so the listener is started only once for the whole
    /// test run.
    /// </summary>
    static Plugin plugin;

    internal static byte[] SendRaw(string message)
    {
        // _listener is private and static; while it is null, the listener has not been started
        // yet.
        var field = typeof(Plugin).GetField("_listener", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        if (field.GetValue(null) == null)
        {
            Plugin.PluginPort = 0;   // a free port, not the devices' 32100
            LifecycleTests.Call(plugin ??= new Plugin(), "RunPlugin");
        }
        // Port 0 lets the operating system pick a port, so the real one is read from the
        // listener's local endpoint.
        using var client = new TcpClient("127.0.0.1", ((System.Net.IPEndPoint)((TcpListener)field.GetValue(null)).LocalEndpoint).Port);
        var bytes = Encoding.UTF8.GetBytes(message);
        client.GetStream().Write(bytes, 0, bytes.Length);
        var received = new MemoryStream();
        // Reads until the plug-in closes the connection, so the whole reply is returned.
        client.GetStream().CopyTo(received);
        return received.ToArray();
    }

    /// <summary>Several requests; a payload that is not a string goes as OrderDataExchange writes it.</summary>
    internal static List<ClientResponse> Send(params (string command, object request)[] requests)
    {
        // Each request is a Request element whose text is the command and whose request attribute
        // holds the payload.
        var xml = new XElement("Requests", requests.Select(r => new XElement("Request",
            new XAttribute("request", r.request as string ?? OrderDataExchange.JsonSerializeObject(r.request)), r.command)));
        // The reply is a zip archive whose Response.xml entry holds the serialized responses.
        using var zip = new ZipArchive(new MemoryStream(SendRaw(xml.ToString())));
        var reader = new StreamReader(zip.GetEntry("Response.xml").Open());
        // The byte-order mark is removed before the text is encoded again, so the serializer reads
        // plain UTF-8.
        var text = reader.ReadToEnd().TrimStart('\uFEFF');
        return (List<ClientResponse>)new DataContractSerializer(typeof(List<ClientResponse>)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// A missing request is sent as an empty string, and the batch must produce exactly one
    /// response.
    /// </summary>
    internal static ClientResponse Ask(string command, object request = null) => Send((command, request ?? "")).Single();

    internal static T Json<T>(this ClientResponse response) => OrderDataExchange.JsonDeserializeObject<T>(response.json);
}
