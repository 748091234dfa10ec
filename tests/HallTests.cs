/*
 * Each test rebuilds the same host with Start, then sends commands through Tcp as a device does
 * and decodes the answers. Start resets host data and the plug-in's static lists before the
 * plug-in reads sections, waiters and references. Most answers are JSON and are read with
 * ClientResponse.Json or Read. Some commands put raw bytes ahead of the zipped answer, and those
 * are split and read with SendBytes. The plug-in's lists are static and outlive a test, so Start
 * must come first in every test, or earlier tests' entries show up in the answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Linq;
using H = HostStub;
using Host = HostStub.Host;
using OrderFilters;
using OrderSyncCore;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using SmartOrderPlugin;
using Xunit;

// The hall, settings and reference commands as a waiter's device sends them over 127.0.0.1.
public class HallTests
{
    /// <summary>
    /// Set anew by every Start so assertions can compare the plug-in's answers with the fixture's
    /// ids.
    /// </summary>
    static H.Section hall, terrace;
    static H.Table t1;
    static H.User anna, boris;

    // Hall (T1, T2) with Anna (PIN 1111), Terrace (O1) with Boris (2222), as the plug-in reads them at start.
    static void Start()
    {
        // Host data has to be in place before the plug-in calls at the end of Start, since those
        // read the host as it is then.
        Host.Reset();
        Host.Data.Restaurant.Sections.AddRange(new[] { hall = new H.Section { Name = "Hall" }, terrace = new H.Section { Name = "Terrace" } });
        Host.Data.Tables.AddRange(new[] { t1 = new H.Table { Name = "T1", Section = hall }, new H.Table { Name = "T2", Section = hall }, new H.Table { Name = "O1", Section = terrace } });
        Host.Data.Users.AddRange(new[] { anna = new H.User { Name = "Anna", Pin = "1111" }, boris = new H.User { Name = "Boris", Pin = "2222" } });
        anna.Profiles.Add(new H.UserProfile { Section = hall });
        boris.Profiles.Add(new H.UserProfile { Section = terrace });
        (Plugin.Sections, Plugin.Banquets) = (null, new List<IReserve>());
        // Orders, notifications, clients, product images and products live in static lists;
        // clearing them keeps earlier tests' entries out of the answers.
        foreach (var list in new System.Collections.IList[] { Plugin.AllOrders, Plugin.Notifications, Plugin.ClientElements.List, Plugin.ProdImageList, InternalConfig.ProductsList }) list.Clear();
        // GetSections is private, so it is called by reflection with the arguments true and null.
        typeof(Plugin).GetMethod("GetSections", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { true, null });
        Plugin.GetWaiters();
        Plugin.GetExtReference();
    }

    // The client reads dates as the plug-in writes them (milliseconds).
    static T Read<T>(ClientResponse r) => (T)new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings
    { DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fff") }).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(r.json)));

    // Commands that write bytes before the zipped answers: those bytes, and the answer.
    static (byte[] head, ClientResponse reply) SendBytes(string command, RequestJSON request, int length)
    {
        // The request JSON goes into the request attribute and the command into the element text;
        // bytes is everything the plug-in wrote back.
        var bytes = Tcp.SendRaw(new XElement("Requests", new XElement("Request", new XAttribute("request", OrderDataExchange.JsonSerializeObject(request)), command)).ToString());
        // The first length bytes are the command's raw payload and the zip archive starts right
        // after them, so a wrong length leaves the archive unreadable.
        using var zip = new ZipArchive(new MemoryStream(bytes, length, bytes.Length - length));
        // Returns the payload and the single response from Response.xml; Single throws if the list
        // holds more than one.
        return (bytes[..length], ((List<ClientResponse>)new DataContractSerializer(typeof(List<ClientResponse>)).ReadObject(zip.GetEntry("Response.xml").Open())).Single());
    }

    [Fact]
    public void WaiterLogsInByPinAndGetsHisSectionsTablesAndReserves()
    {
        Start();
        // One cooking item, two guests, and a sum of 30 with a discount of 5 on table T1.
        var order = new H.Order { Number = 7, Table = t1, Sum = 30, DiscountSum = 5, Guests = { new H.OrderGuest(), new H.OrderGuest() }, Items = { new H.OrderProductItem { WorkflowStatus = OrderItemStatus.Cooking } } };
        Host.Data.Orders.Add(order);
        // Also entered into the plug-in's AllOrders, which Start emptied.
        Plugin.AllOrders.Add(new SmartOrderPlugin.Order(order));
        var at = new DateTime(2024, 5, 1, 20, 0, 0);
        // The second reservation has no contacts, time or tables.
        Plugin.Banquets.AddRange(new[] { new H.Reserve { Contacts = new H.ReserveContacts { Name = "Rossi" }, PreorderTime = at, Duration = TimeSpan.FromHours(2), Tables = { t1 } }, new H.Reserve() });
        order.Reserve = Plugin.Banquets[0];   // the banquet's order

        // The PIN alone identifies the waiter; the answer holds only the sections of that waiter's
        // profiles and their tables.
        var data = Read<WaiterData>(Tcp.Ask("GetSections", new RequestJSON { Text = "1111" }));
        Assert.Equal((anna.Id, "Anna", "Hall"), (data.Id, data.Name, data.Sections.Single().Name));
        // O1 is left out because it lies in another waiter's section; a table with no open order
        // has status Empty and number 0.
        Assert.Equal(new[] { ("T1", TableStatus.Order_Cooking, 7), ("T2", TableStatus.Empty, 0) }, data.Tables.Select(t => (t.Name, t.Type, t.Ordnumb)));
        Assert.Equal(new[] { 1, 2, 2, 2 }, data.Tables[0].Courses);   // one course cooking
        // Sum is after discount, 30 minus 5 gives 25, while FullSum keeps 30; the order's
        // reservation marks the table as a banquet with the reservation's preorder time.
        Assert.Equal((2, 25m, 30m, true, at), (data.Tables[0].Guests, data.Tables[0].Sum, data.Tables[0].FullSum, data.Tables[0].IsBanquet, data.Tables[0].BanquetTime));
        // A reservation without contacts gives a null note rather than an error.
        Assert.Equal(new[] { "Rossi", null }, data.Reserves.Select(r => r.Note));
        Assert.Equal((at, TimeSpan.FromHours(2), t1.Id), (data.Reserves[0].ReservedAt, data.Reserves[0].HoldDuration, data.Reserves[0].TableIds.Single()));
        // An unknown PIN is answered with error code 136.
        Assert.Equal(136, Tcp.Ask("GetSections", new RequestJSON { Text = "9999" }).ErrorCode);

        // The Hall's waiter, signed in by PIN above, is reported with an open session and the
        // other waiter without one.
        Assert.Equal(new[] { ("Anna", true), ("Boris", false) }, Tcp.Ask("GetWaiters").Json<User[]>().Select(w => (w.Name, w.IsSessionOpen)));
    }

    [Fact]
    public void RevisionsAnswerTheTotalAndAnOrdersOwn()
    {
        Start();
        // A device that last saw rank 1 gets the total revision in num and the revisions by area
        // as a JSON dictionary, StopList among them.
        var all = Tcp.Ask("CheckRevision", new RequestJSON { Rank = 1 });
        Assert.Equal((Plugin.TotalRevision, Plugin.StopListRevision), (all.num, all.Json<Dictionary<string, int>>()["StopList"]));
        // A device already at the total revision gets no JSON.
        Assert.Null(Tcp.Ask("CheckRevision", new RequestJSON { Rank = Plugin.TotalRevision }).json);

        var (a, b) = (new H.Order { Number = 1 }, new H.Order { Number = 2 });
        Host.Data.Orders.AddRange(new[] { a, b });
        // Subscription connects the plug-in to the host's order changes before the guests are
        // added.
        var plugin = new Plugin();
        try
        {
            plugin.Subscription();
            int Revision(H.Order o) => Tcp.Ask("CheckRevision2", new RequestJSON { OrderId = o.Id }).num;
            var before = Revision(b);
            Host.Operations.AddOrderGuest(b, "Ugo");
            Host.Operations.AddOrderGuest(b, "Vera");
            // Each change counts once in the changed order's own revision: two guests move b by 2,
            // while a, never changed, stays at 0.
            Assert.Equal((before + 2, 0), (Revision(b), Revision(a)));
        }
        finally { plugin.Dispose(); }
        // An order id the plug-in does not know is answered with error code 19 and OrderNotFound.
        var missing = Tcp.Ask("CheckRevision2", new RequestJSON { OrderId = Guid.NewGuid() });
        Assert.Equal((19, ClientRequestResult.OrderNotFound), (missing.ErrorCode, missing.ClientRequestResult));
    }

    [Fact]
    public void SettingsAndListsComeFromTheHost()
    {
        Start();
        Host.Data.OrderTypes.AddRange(new[] { new H.OrderTypeInfo { Name = "Dine in" }, new H.OrderTypeInfo { Name = "Takeaway" } });
        Host.Data.DiscountTypes.AddRange(new[] { new H.DiscountType { Name = "Staff", Percent = 50 }, new H.DiscountType { Name = "Happy hour", Percent = 10 } });
        Host.Data.Regions.AddRange(new[] { new H.Region { Name = "North" }, new H.Region { Name = "South" } });
        Host.Data.Streets.AddRange(new[] { new H.Street { Name = "Main Street", City = "Rome" }, new H.Street { Name = "Mainland Road" }, new H.Street { Name = "Oak Lane" } });
        Plugin.ManageOptions();
        // The SumUp settings are four lines, and the fourth comes back as the password.
        File.WriteAllLines(Plugin.SumUpConfigPath, new[] { "id", "secret", "user", "pass" });

        // Several commands go in one request and the answers come back in the same order, read as
        // r[0] to r[5].
        var r = Tcp.Send(("GetSettings", ""), ("GetOrderTypes", ""), ("GetDiscounts", ""), ("GetRegions", ""), ("SearchStreets", "{\"str\":\"MAIN\"}"), ("GetSumUp", ""));
        // The file is needed only while the request runs, so it is removed before any assert can
        // fail.
        File.Delete(Plugin.SumUpConfigPath);
        Assert.Equal("Restaurant", r[0].Json<Settings>().Rest);
        Assert.Equal(new[] { "Dine in", "Takeaway" }, r[1].Json<SmartOrderPlugin.OrderType[]>().Select(t => t.Name));
        Assert.Equal(new[] { ("Staff", 50m), ("Happy hour", 10m) }, r[2].Json<Discount[]>().Select(d => (d.Name, d.Percent)));
        Assert.Equal(new[] { "North", "South" }, r[3].Json<Region[]>().Select(x => x.Name));
        // The search text in capitals still finds both streets whose names begin with Main and
        // leaves Oak Lane out; a street without a city gives a null city.
        Assert.Equal(new[] { ("Main Street", "Rome"), ("Mainland Road", null) }, r[4].Json<Street[]>().Select(s => (s.Name, s.City?.Name)));
        Assert.Equal("pass", r[5].Json<OAuthCredentials>().Password);
    }

    [Fact]
    public void ReferencesSendTheSectionsCachedMenu()
    {
        Start();
        // A zipped JSON menu with no groups, set below as the Hall's cached menu with revision 5.
        var menu = OrderDataExchange.ZipMS(null, "References.json", new MemoryStream(Encoding.UTF8.GetBytes("{\"Groups\":[]}")), false);
        var section = Plugin.Sections.Single(s => s.SectionId == hall.Id);
        (section.ProdMsZipped, section.MenuRevision) = (menu, 5);

        // The expected payload length is the cached menu's length, so SendBytes splits the answer
        // where the menu ends.
        var (head, reply) = SendBytes("RefreshReferences", new RequestJSON { SectionId = hall.Id }, (int)menu.Length);
        Assert.Equal(menu.ToArray(), head);
        // num carries the payload's byte count and id the menu revision.
        Assert.Equal((head.Length, 5), (reply.num, reply.id));
        // A section the plug-in does not know gets error code 51 and no payload.
        Assert.Equal(51, SendBytes("RefreshReferences", new RequestJSON { SectionId = Guid.NewGuid() }, 0).reply.ErrorCode);
        // The Terrace's menu is not built yet: GetReferences encodes images with WPF, which this machine lacks.
        Assert.Equal(51, SendBytes("RefreshReferences", new RequestJSON { SectionId = terrace.Id }, 0).reply.ErrorCode);
        // The failure is logged under RefreshReferences.
        lock (Host.Log.Lines) Assert.Contains(Host.Log.Lines, l => l.Contains("RefreshReferences Error: Could not load file or assembly 'Presentation"));
    }

    [Fact]
    public void ProductImageIsTheStoredFileThreadsRegistered()
    {
        Start();
        Directory.CreateDirectory(Plugin.ImagesPath);
        var tea = Guid.NewGuid();
        // Each product gets an image file named by a fresh image id, and its product entry links
        // product id and image id as strings.
        foreach (var (product, bytes) in new[] { (Guid.NewGuid(), new byte[] { 1, 2 }), (tea, new byte[] { 3, 4, 5 }) })
        {
            var image = Guid.NewGuid();
            File.WriteAllBytes(Path.Combine(Plugin.ImagesPath, image.ToString()), bytes);
            Plugin.ProdImageList.Add(new ProdImage { Id = image });
            InternalConfig.ProductsList.Add(new Threads.Product { Id = product.ToString(), Image = image.ToString() });
        }
        // Asking for the second product leads from its entry to its image id and sends that file's
        // three bytes ahead of the answer.
        var (head, reply) = SendBytes("GetProdImage", new RequestJSON { ProductId = tea }, 3);
        // The payload starts with 3, the image's first byte, and num holds the length, also 3.
        Assert.Equal((3, 3), (head[0], reply.num));
        // A product without an entry gets error code 60.
        Assert.Equal(60, SendBytes("GetProdImage", new RequestJSON { ProductId = Guid.NewGuid() }, 0).reply.ErrorCode);
    }

    [Fact]
    public void ClientEditCreatesAndChangesHostClientsThatGetClientsLists()
    {
        Start();
        var street = new H.Street { Name = "Main Street", City = "Rome" };
        Host.Data.Streets.Add(street);
        Host.Data.Clients.Add(new H.Client { Name = "Carla" });
        // Sends one ClientEdit with the client as JSON; the reply carries the client as stored.
        ClientResponse Edit(ClientElement c) => Tcp.Send(("ClientEdit", OrderDataExchange.JsonSerializeObject(c))).Single();

        // A client without an id is created in the host; its address names the street only by id.
        var dino = Edit(new ClientElement { Name = "Dino", Emails = new List<Email> { new Email { Address = "d@x.it" } },
            Addresses = new List<Address> { new Address { Street = new Street { Id = street.Id }, House = "5" } } }).Json<ClientElement>();
        // The reply fills in the street's city from the host street.
        Assert.Equal(("Dino", "d@x.it", "Rome", "5"), (dino.Name, dino.Emails.Single().Address, dino.Addresses[0].Street.City.Name, dino.Addresses[0].House));

        // The last client entry is replaced by another object with the same id, so the edit below
        // has to find the client by id.
        Plugin.ClientElements.List[^1] = new H.Client { Id = dino.Id, Name = "Dino" };   // an older entity of Dino
        // An edit with an id changes that client, here its name and two phones.
        Edit(new ClientElement { Id = dino.Id, Name = "Dino B", Phones = new List<Phone> { new Phone { PhoneNumber = "1" }, new Phone { PhoneNumber = "2" } } });
        var all = Tcp.Ask("GetClients").Json<ClientElement[]>();
        // One entry per client: the edited client is changed, not added a second time.
        Assert.Equal(new[] { ("Carla", 0, 0), ("Dino B", 2, 0) }, all.Select(c => (c.Name, c.Phones.Count, c.Addresses.Count)));
        // An address whose street the host lacks is refused with error code 51.
        Assert.Equal(51, Edit(new ClientElement { Name = "Eva", Addresses = new List<Address> { new Address { Street = new Street { Id = Guid.NewGuid() } } } }).ErrorCode);
        Assert.Equal(2, Host.Data.Clients.Count);   // an unknown street: no client
    }

    [Fact]
    public void NotificationsReachTheirWaiterOnce()
    {
        Start();
        // The device sends a date as the plug-in writes it (milliseconds).
        string Post(Guid from, string msg, string to) => $"{{\"id\":\"{from}\",\"DateTime\":\"2026-01-01T10:00:00.123\",\"Msg\":\"{msg}\"" + (to == null ? "}" : $",\"Waitername\":\"{to}\"}}");
        // Two messages from the Hall's waiter: one addressed to the Terrace's waiter by name, one
        // with no addressee.
        Tcp.Send(("SendNotification", Post(anna.Id, "T1 wants the bill", "Boris")), ("SendNotification", Post(anna.Id, "Kitchen closes", null)));
        // The same command fetches when the request carries only a waiter's id.
        List<Notification> Fetch(Guid waiter) => Read<List<Notification>>(Tcp.Ask("SendNotification", new RequestJSON { id = waiter }));

        // The Terrace's waiter gets both, the unaddressed one included, in the order they were
        // sent.
        Assert.Equal(new[] { "T1 wants the bill", "Kitchen closes" }, Fetch(boris.Id).Select(n => n.Msg));
        // A message is handed out once, so a second fetch is empty.
        Assert.Empty(Fetch(boris.Id));
        Assert.Empty(Fetch(anna.Id));   // her own
        // An unknown waiter id and an unknown addressee name both get error code 136.
        Assert.Equal(136, Tcp.Ask("SendNotification", new RequestJSON { id = Guid.NewGuid() }).ErrorCode);
        Assert.Equal(136, Tcp.Send(("SendNotification", Post(anna.Id, "Hi", "Nobody"))).Single().ErrorCode);
    }

    [Fact]
    public void LogFileIsSentZippedBehindTheLicenceCheck()
    {
        Host.Reset();
        // Only debug mode writes the log file, so the line is logged with it on, and it is
        // switched off again for later tests.
        Plugin.DebugMode = true;
        Plugin.Log("first line");
        Plugin.DebugMode = false;
        // GetLogFile11 is called directly with the licence bytes a request would carry.
        var reply = new OrderFilters2().GetLogFile11(new ClientRequest { command = "GetLogFile", request = "" }, new byte[] { 7, 8 });
        // The answer's JSON is a zip archive with one entry holding the log text.
        using var zip = new ZipArchive(new MemoryStream(reply.Json<byte[]>()));
        var text = new StreamReader(zip.Entries.Single().Open()).ReadToEnd();
        Assert.Contains("first line", text);
        // Data echoes the bytes passed in.
        Assert.Equal(new byte[] { 7, 8 }, reply.Data);
        Assert.Empty(Tcp.SendRaw("<Requests><Request request=\"\">GetLogFile</Request></Requests>"));   // licResp is unset: no answer
    }
}
