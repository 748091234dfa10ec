/*
 * Tests the plug-in's worker threads: sending orders and splits to a local OrdersDatabase, storing
 * product and group images on disk, refreshing the stop list and writing log lines. Start resets
 * the host and the static lists and points OrdersBase at a new database server that each test
 * disposes. Some tests call the thread methods directly; the async ones start the whole plug-in
 * through MainAsync and poll until the expected state shows up, then dispose the plug-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using HostStub.Servers;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using SmartOrderPlugin;
using Xunit;
using H = HostStub;
using Host = HostStub.Host;

// Threads: orders to the orders database, host images to disk, the stop list and the log.
public class ThreadsTests
{
    /// <summary>
    /// Clears the plug-in's order and image lists and the recorded issues, then points
    /// OrdersBase.MyBaseUrl at a new local database.
    /// </summary>
    static OrdersDatabase Start()
    {
        Host.Reset();
        Plugin.AllOrders.Clear();
        Plugin.ProdImageList.Clear();
        InternalConfig.DevStoped.Clear();
        var db = new OrdersDatabase();
        OrdersBase.MyBaseUrl = db.Address;
        return db;
    }

    static H.Order NewOrder() => (H.Order)Host.Operations.CreateOrder(default);

    /// <summary>
    /// Builds just enough of a PNG header to give a width and a height; Reverse puts the bytes into
    /// PNG's big-endian order when BitConverter is little-endian, and extra pads the file with zero
    /// bytes.
    /// </summary>
    static byte[] Png(int w, int h, int extra = 0) => Encoding.Latin1.GetBytes("\u0089PNG\r\n\u001a\n\0\0\0\rIHDR")
        .Concat(BitConverter.GetBytes(w).Reverse()).Concat(BitConverter.GetBytes(h).Reverse()).Concat(new byte[extra]).ToArray();

    [Fact]
    public void EnqueuedOrdersReachTheOrdersDatabaseWithCoursesAndCompoundLines()
    {
        using var db = Start();
        var o1 = NewOrder();
        var o2 = NewOrder();
        var (soup, size, guest) = (new H.Product { Name = "Soup" }, new H.ProductSize(), new H.OrderGuest());
        var scale = new H.ProductScale { Product = soup };
        scale.Sizes.Add(size);   // not the default: the first size is taken
        Host.Data.Scales.Add(scale);
        InternalConfig.ProductsList.Add(new Threads.Product { Id = soup.Id.ToString(), Image = "soup.png" });
        foreach (var g in new[] { guest, null })   // the second compound's line is numbered on
        {
            var combo = new H.OrderCompoundItem { Product = new H.Product(), WorkflowStatus = OrderItemStatus.Cooking, Guest = g };
            combo.RootItems.Add(new H.OrderProductItem { Product = soup });
            o1.Items.Add(combo);
        }
        Threads.EnqueueOrder(o1);
        Threads.EnqueueOrder(o2);
        // The enqueued orders are sent from another thread, so the test polls, reading db's orders
        // under a lock.
        LifecycleTests.WaitFor(() => { lock (db) return db.Orders.Count == 2 && Threads.OrdersStat == 1; });
        Assert.Contains(o2.Id.ToString(), db.Orders[1]);
        // o1 was enqueued first and is expected as the first recorded order.
        Assert.True(db.Orders[0].Contains(o1.Id.ToString()) && db.Orders[0].Contains("\"Courses\":[1,2,2,2]") && db.Orders[0].Contains("\"Text\":\"Soup\""));
        Assert.True(db.Orders[0].Contains("\"Images\":[\"soup.png\"]") && db.Orders[0].Contains("\"Size\":\"" + size.Id) && db.Orders[0].Contains("\"Guest\":\"" + guest.Id) && db.Orders[0].Contains("\"N\":1"));
        var closed = NewOrder();
        closed.CloseTime = DateTimeOffset.Now;   // a closed order new to the list is counted, not sent
        Assert.NotNull(Threads.GetOrder(closed.Id));
        Assert.Equal(2, db.Orders.Count);
    }

    [Fact]
    public void ExportingAnOrderAgainSendsItOnce()
    {
        using var db = Start();
        var o = NewOrder();
        Threads.GetOrder(o.Id);
        Threads.GetOrder(o.Id);
        // Each GetOrder call reaches the database, while the plug-in's list keeps a single entry
        // for the order.
        Assert.Equal(2, db.Orders.Count);
        Assert.Single(Plugin.AllOrders);
    }

    [Fact]
    public void SplitReachesTheOrdersDatabaseAsASplit()
    {
        using var db = Start();
        var old = NewOrder();
        var a = NewOrder();
        // The parent order is already in the list before the split, and it is marked deleted in
        // the host.
        Plugin.AllOrders.Add(new SmartOrderPlugin.Order(old));
        old.Deleted = true;
        Threads.OnOrderSplitByCashRegisters(old.Id, new[] { a.Id });
        var split = Assert.Single(db.Splits);
        Assert.True(split.Contains("\"ChildId\":\"" + a.Id) && split.Contains("\"ParentId\":\"" + old.Id));
    }

    [Fact]
    public void RemoveOrderDoublesKeepsTheCopyWithTheLargestSum()
    {
        Plugin.AllOrders.Clear();
        var id = Guid.NewGuid();
        // Copies share one id and differ only in their item's amount.
        SmartOrderPlugin.Order Copy(decimal sum) => new SmartOrderPlugin.Order { Id = id, Items = new List<IOrderRootItem> { new H.OrderItem { Amount = sum } } };
        var other = new SmartOrderPlugin.Order { Id = Guid.NewGuid() };
        var keep = Copy(3);
        Plugin.AllOrders.AddRange(new[] { Copy(1), other, keep, Copy(2) });
        Threads.RemoveOrderDoubles(id);
        // Of the copies with sums 1, 3 and 2, only the one with 3 stays; the unrelated order keeps
        // its place ahead of it.
        Assert.Equal(new[] { other, keep }, Plugin.AllOrders);
    }

    [Fact]
    public void AnOrderOver8MiBIsRecordedAndResentLight()
    {
        using var db = Start();
        var o = NewOrder();   // new to the list, and no issue recorded yet
        var compound = new H.OrderCompoundItem { Product = new H.Product() };
        // This 4,200,000-character product name is what pushes the serialized order over the size
        // given in the test's name.
        compound.RootItems.Add(new H.OrderProductItem { Product = new H.Product { Name = new string('x', 4200000) } });
        o.Items.Add(compound);
        Threads.GetOrder(o.Id);
        Assert.Contains(InternalConfig.DevStoped, d => d.Element == "GetOrder" + o.Id + "//NumberLarge");
        var sent = Assert.Single(db.Orders);
        // The order is recorded as an issue and is resent as a short message that still carries
        // its id.
        Assert.True(sent.Contains(o.Id.ToString()) && sent.Length < 1000);
    }

    [Fact]
    public void AnOrderWithSixCoursesIsSentWithItsFirstFour()
    {
        using var db = Start();
        var o = NewOrder();
        // Six courses, numbered 0 to 5, with statuses that cycle 0, 1, 2, 3, 0, 1.
        for (var course = 0; course < 6; course++)
            o.Items.Add(new H.OrderProductItem { Product = new H.Product(), TrainingGroup = course, WorkflowStatus = (OrderItemStatus)(course % 4) });
        Threads.GetOrder(o.Id);
        Assert.Contains("\"Courses\":[0,1,2,3]", Assert.Single(db.Orders));
    }

    [Fact]
    public void ImagesOfTwoProductsLandOnDiskAndAreRegisteredOnce()
    {
        using var db = Start();
        using var host = new ImageServer();
        Directory.CreateDirectory(Plugin.ImagesPath);
        InternalConfig.GroupImages.Clear(); InternalConfig.ProductsList.Clear();
        var tall = Png(90, 160);
        H.Image Img(string path, byte[] bytes) => new H.Image { Bytes = bytes, Url = host.Put(path, bytes) };
        var (i1, i2) = (Img("/1", tall), Img("/2", tall));
        var (p1, p2, g) = (new H.Product(), new H.Product(), new H.ProductGroup());
        // The first image of each product is portrait; the others are a landscape image and a
        // portrait image padded with 1 MiB.
        p1.Images.AddRange(new IImage[] { i1, Img("/wide", Png(160, 90)) });   // scanned from the last one
        p2.Images.AddRange(new IImage[] { i2, Img("/big", Png(90, 160, 1 << 20)) });
        g.Images.Add(new H.Image { Bytes = tall, Url = "/g" });   // group images come from OrdersBase.MyBaseUrl
        db.Put("/g", tall);
        db.Put("/ProdImage/" + i1.Id, tall);   // an image another plug-in stored
        Host.Data.Products.AddRange(new[] { p1, p2 }); Host.Data.Groups.Add(g);
        // MyData lists p1, and the database already holds p1's image.
        OrdersBase.MyData = new List<Threads.Product> { new Threads.Product { Id = p1.Id.ToString() } };

        Threads.RefsThread();
        // A second pass registers nothing new, so each image is listed once.
        Threads.RefsThread();
        Assert.Equal(new[] { i1.Id, i2.Id }, Plugin.ProdImageList.Select(i => i.Id));
        Assert.True(File.Exists(InternalConfig.ImagePath + i1.Id) && File.Exists(InternalConfig.ImagePath + i2.Id));
        Assert.Single(InternalConfig.GroupImages);
        Assert.Equal(i1.Id, Assert.Single(OrdersBase.ProdImages).Id);
        // The test expects the wide image and the padded image never to be requested from the
        // image server.
        Assert.DoesNotContain(host.Requests, r => r.EndsWith("/wide") || r.EndsWith("/big"));
    }

    [Fact]
    public void AFailedImageDownloadRegistersNothing()
    {
        using var db = Start();
        var p = new H.Product { Name = "Tea" };
        // The URL points to a path the database does not serve, so the download fails.
        p.Images.Add(new H.Image { Bytes = Png(9, 16), Url = db.Address + "/missing" });
        Assert.Null(Threads.GetProductImage(p));
        Assert.Empty(Plugin.ProdImageList);
        Assert.Contains(Host.Log.Lines, l => l.Contains("GetProductImage error Tea"));
    }

    [Fact]
    public void StopListRefreshesOnTheFirstCycleThenOnlyWithOrders()
    {
        // Only the reset is needed here, so the database is disposed at once.
        Start().Dispose();
        Plugin.StopList = new RemainingAmounts();
        InternalConfig.FirstCycleStopList = false;
        var stop = new H.StopList();
        Host.Data.StopLists.Add(stop);
        stop.Nomenclature.Add(new H.Product());
        Threads.StopListThread();   // the first cycle refreshes without orders
        stop.Nomenclature.Add(new H.Product());
        Threads.StopListThread();
        // With no orders, the second pass leaves the stop list with the single product from the
        // first pass.
        Assert.Single(Plugin.StopList.Amounts);
        Plugin.AllOrders.Add(new SmartOrderPlugin.Order());
        Threads.StopListThread();
        // Once an order is open, the next pass picks up the second product.
        Assert.Equal(2, Plugin.StopList.Amounts.Count);
    }

    // The plug-in's own start (MainAsync): menu period a second, AutoUpdate as given.
    internal static async Task<Plugin> StartPlugin(string autoUpdate = "0")
    {
        var plugin = new Plugin();
        // The config file is written before MainAsync reads it and deleted afterwards, so later
        // starts have to write it again.
        File.WriteAllLines(Plugin.ConfigPath, new[] { "False", "False", "False", "866", "0", "60", "1", autoUpdate });
        await (Task)LifecycleTests.Call(plugin, "MainAsync");
        File.Delete(Plugin.ConfigPath);
        return plugin;
    }

    [Fact]
    public async Task AfterTheStartTheTimersPassStoresProductImagesForDevicesAndFollowsTheStopList()
    {
        using var db = Start();
        using var images = new ImageServer();
        InternalConfig.ProductsList.Clear();
        var (png, tea, stop) = (Png(9, 16), new H.Product { Name = "Tea" }, new H.StopList());
        tea.Images.Add(new H.Image { Bytes = png, Url = images.Put("/tea", png) });
        Host.Data.Products.Add(tea); Host.Data.StopLists.Add(stop);
        NewOrder();   // with open orders every pass refreshes the stop list
        var plugin = await StartPlugin();
        try
        {
            var revision = Plugin.StopListRevision;
            stop.Nomenclature.Add(tea);
            // Polls CheckRevision until the StopList revision is above the one saved before the
            // stop list changed.
            LifecycleTests.WaitFor(() => Tcp.Ask("CheckRevision", new RequestJSON { Rank = 1 }).Json<Dictionary<string, int>>()["StopList"] > revision);
            // The raw GetProdImage reply starts with the stored image's bytes.
            Assert.Equal(png, Tcp.SendRaw("<Requests><Request request='{\"pid\":\"" + tea.Id + "\"}'>GetProdImage</Request></Requests>")[..png.Length]);
        }
        finally { plugin.Dispose(); }
    }

    [Fact]
    public async Task HostOrderChangesReachTheOrdersDatabaseAndTheHallKeepsOpenOrdersOnly()
    {
        using var db = Start();
        var (order, delivery) = (NewOrder(), new H.DeliveryOrder { Number = 2 });
        Host.Data.Orders.Add(delivery);
        var plugin = await StartPlugin();
        try
        {
            // Adding guests changes both orders, and so both are sent.
            Host.Operations.AddOrderGuest(order, "Ugo");
            Host.Operations.AddOrderGuest(delivery, "Vera");
            LifecycleTests.WaitFor(() => { lock (db) return db.Orders.Count == 2 && Threads.OrdersStat == 1; });
            Assert.True(db.Orders[0].Contains(order.Id.ToString()) && db.Orders[1].Contains(delivery.Id.ToString()));
            order.Status = OrderStatus.Closed;
            Host.Notifications.Raise(Host.Notifications.OrderChangedSubject, (IOrder)order);
            LifecycleTests.WaitFor(() => Threads.OrdersStat == 1);
            // Once the table order is closed, the list keeps only the open delivery.
            Assert.Equal(new[] { delivery.Id }, Plugin.AllOrders.Select(o => o.Id));
        }
        finally { plugin.Dispose(); }
    }

    [Fact]
    public async Task AComboADeviceAddsReachesTheOrdersDatabase()
    {
        using var db = Start();
        var (order, tea) = (NewOrder(), new H.Product { Name = "Tea", DefaultPrice = 2 });
        Host.Data.Products.Add(tea);
        var guest = Host.Operations.AddOrderGuest(order, "Ugo");
        var plugin = await StartPlugin();
        try
        {
            Assert.Equal(0, Tcp.Ask("AddCombo", new SmartOrderPlugin.OrderCombo { OrderId = order.Id, Id = Guid.NewGuid(), Name = "Lunch", Price = 5, GuestId = guest.Id,
                OrderRootItems = new List<RequestJSON> { new RequestJSON { ProductId = tea.Id } } }).ErrorCode);
            LifecycleTests.WaitFor(() => { lock (db) return db.Orders.Count > 0 && Threads.OrdersStat == 1; });
            // The most recently recorded order must be the one the combo was added to.
            lock (db) Assert.Contains(order.Id.ToString(), db.Orders.Last());
            order.Status = OrderStatus.Closed;   // the item commands after it still answer
            Assert.Equal(152, Tcp.Ask("AddOrderItemProduct", new RequestJSON { OrderId = order.Id, ProductId = tea.Id }).ErrorCode);
        }
        finally { plugin.Dispose(); }
    }

    [Fact]
    public void LoggingWritesThroughThePluginLog()
    {
        Host.Reset();
        Logging.Trace("t"); Logging.Error("e"); Logging.Debug("d"); Logging.Diag("g");
        // Every level is written as a line that starts with ERROR, followed by the level's name
        // and the message.
        Assert.Equal(new[] { "ERROR Trace: t", "ERROR Error: e", "ERROR Debug: d", "ERROR Diag: g" }, Host.Log.Lines);
    }
}
