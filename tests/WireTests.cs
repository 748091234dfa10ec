/*
 * Tests that the messages the waiters' devices read keep their shape. Two helpers turn objects
 * into DataContract XML and back, and each test compares that XML, the order JSON or the zipped
 * socket reply against fixed names and values. The socket test runs OrderFilters2 against a real
 * loopback connection and then unpacks what the client received.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using OrderFilters;
using SmartOrderPlugin;
using Xunit;

// The shapes the waiters' devices read: the XML of ClientRequest/ClientResponse, the order JSON
// and the zipped response of OrderFilters2.
public class WireTests
{
    static string Xml<T>(T value)
    {
        // The whole document is held in memory; ToArray returns every written byte whatever the
        // stream position.
        var ms = new MemoryStream();
        new DataContractSerializer(typeof(T)).WriteObject(ms, value);
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    /// <summary>
    /// Reverses Xml by reading the same UTF-8 bytes with a serializer for the given type.
    /// </summary>
    static T FromXml<T>(string xml) =>
        (T)new DataContractSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

    [Fact]
    public void ResponseAndRequestKeepTheirWireNames()
    {
        var xml = Xml(new List<ClientResponse> { new ClientResponse { id = 3, Text = "ok", ErrorCode = 92, json = "{}" } });
        Assert.Contains("<txt>ok</txt>", xml);
        Assert.Contains("<err>92</err>", xml);
        // Guards that no element named num is written.
        Assert.DoesNotContain("<num>", xml);
        var back = FromXml<List<ClientResponse>>(xml)[0];
        Assert.Equal((3, "ok", 92, "{}"), (back.id, back.Text, back.ErrorCode, back.json));

        var rq = FromXml<ClientRequest>(Xml(new ClientRequest { request = "{\"ord\":\"1\"}", command = "GetOrder" }));
        Assert.Equal(("{\"ord\":\"1\"}", "GetOrder"), (rq.request, rq.command));
    }

    [Fact]
    public void OrderRoundTripsThroughJson()
    {
        // OpenTime uses a zero offset, so the round trip below compares an exact instant.
        var host = new HostStub.Order { Number = 7, OpenTime = new System.DateTimeOffset(2026, 12, 1, 12, 30, 0, System.TimeSpan.Zero) };
        var order = new Order(host);
        var json = order.ToJSON();
        var back = DeliveryOrder.FromJSON(json);
        Assert.Equal(host.Id, back.OrderId);
        Assert.Equal(7, back.Number);
        Assert.Equal(order.OpenTime, back.OpenTime);
        // Serializing the parsed order again must give identical JSON, so no field is lost or
        // reformatted.
        Assert.Equal(json, back.ToJSON());
    }

    [Fact]
    public void EmptyRequestListAnswersWithAZippedEmptyResponse()
    {
        // Port 0 lets the system pick a free port, read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var client = new TcpClient();
        client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
        // Disposing the server connection closes it, which ends the client's CopyTo below.
        using (var server = listener.AcceptTcpClient())
            new OrderFilters2().ProcessRequest(server.GetStream(), new List<ClientRequest>());
        listener.Stop();

        var received = new MemoryStream();
        client.GetStream().CopyTo(received);
        using var zip = new ZipArchive(received);
        var entry = Assert.Single(zip.Entries);
        Assert.Equal("Response.xml", entry.FullName);
        var xml = new StreamReader(entry.Open()).ReadToEnd();
        // Any leading U+FEFF is removed before parsing, and an empty request list must give an
        // empty response list.
        Assert.Empty(FromXml<List<ClientResponse>>(xml.TrimStart('\uFEFF')));
    }
}
