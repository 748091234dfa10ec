/*
 * Runs the plugin's TCP listener end to end. A raw HTTP GET gets the info page. A batch of request
 * elements gets one answer per known command, in order. A request element without its request
 * attribute closes the connection with no bytes, and the host log gets a Serve error line.
 */
using System.Linq;
using System.Text;
using HostStub;
using SmartOrderPlugin;
using Xunit;

// Plugin's listener and OrderFilters2's message handling, as a waiter's device and a browser reach them.
public class ListenerTests
{
    [Fact]
    public void BrowserGetsTheInfoPageAndEachRequestElementItsAnswer()
    {
        Host.Reset();
        Host.Data.RemovalTypes.AddRange(new[] { new HostStub.RemovalType { Name = "Spoiled" }, new HostStub.RemovalType { Name = "Refused" } });
        var page = Encoding.UTF8.GetString(Tcp.SendRaw("GET / HTTP/1.1\r\nHost: x\r\n\r\n"));
        Assert.StartsWith("HTTP/1.1 200 OK", page);
        Assert.Contains("Similar API methods are accessible through POST requests", page);

        // The third request's body stops partway through an object, so parsing it fails while the
        // first request in the same batch is still answered.
        var answers = Tcp.Send(("GetRemovalTypes", ""), ("NoSuchCommand", ""), ("GetRemovalTypes", "{\"ord\":"));
        Assert.Equal(2, answers.Count);                  // an unknown command gets no answer
        Assert.Equal(Host.Data.RemovalTypes.Select(t => t.Name), answers[0].Json<SmartOrderPlugin.RemovalType[]>().Select(t => t.Name));
        Assert.Equal(51, answers[1].ErrorCode);          // malformed JSON in `request`
        Assert.Equal("Error in data", answers[1].Text);
    }

    [Fact]
    public void RequestWithoutItsAttributeIsLoggedAndClosedWithoutAnswer()
    {
        Host.Reset();
        // The whole reply is empty, so the client sees no answer at all and not an error answer.
        Assert.Empty(Tcp.SendRaw("<Requests><Request>GetWaiters</Request></Requests>"));
        lock (Host.Log.Lines) Assert.Contains(Host.Log.Lines, l => l.Contains("SmartOrderPlugin::Serve Error"));
    }
}
