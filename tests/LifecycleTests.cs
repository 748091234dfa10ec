/*
 * Tests drive Plugin instances through their public and non-public members, the latter reached
 * with Call and reflection. They also use HostStub's notifications and operations, then check
 * timers, static lists, files and the host log. Work the plug-in does in the background is awaited
 * by polling with WaitFor, and log checks go through Logged under the log's lock. Each test resets
 * the host first and disposes its plugin, so its subscriptions and timers stop before the next
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using HostStub;
using OrderFilters;
using OrderSyncCore;
using Resto.Front.Api.Data.Orders;
using OrderType = Resto.Front.Api.Data.Orders.OrderType;
using SmartOrderPlugin;
using Xunit;

// The plug-in as the host joins it: created, started (MainAsync, since StartTimer's STA thread
// cannot run here), following the host's events, and disposed.
public class LifecycleTests
{
    /// <summary>
    /// Finds a Plugin method by name whatever its visibility, instance or static, and invokes it on
    /// target, which is null for a static one; a name with overloads makes GetMethod throw, and an
    /// unknown name fails with a null reference.
    /// </summary>
    internal static object Call(object target, string name, params object[] args) =>
        typeof(Plugin).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Invoke(target, args);

    /// <summary>
    /// Polls every 50 ms, so the default 10 seconds allows 200 tries; the final assert checks once
    /// more, so a condition that never holds fails the test instead of passing silently.
    /// </summary>
    internal static void WaitFor(Func<bool> condition, int seconds = 10)
    {
        for (var i = 0; i < seconds * 20 && !condition(); i++) Thread.Sleep(50);
        Assert.True(condition());
    }

    /// <summary>
    /// Scans under the list's lock, as the other readers do, since the plug-in may add lines from
    /// its own threads meanwhile.
    /// </summary>
    static bool Logged(string text) { lock (Host.Log.Lines) return Host.Log.Lines.Any(l => l.Contains(text)); }

    [Fact]
    public async Task StartReadsTheConfigLinesAndStopsAtTheWpfDispatcher()
    {
        Host.Reset();
        var plugin = new Plugin();
        try
        {
            // Nine config lines; the seventh, 90, is the menu period in seconds.
            File.WriteAllLines(Plugin.ConfigPath, new[] { "False", "True", "False", "866", "0", "30", "90", "0", "Dynamic" });
            Directory.CreateDirectory(Plugin.CopertoPath);
            File.WriteAllLines(Path.Combine(Plugin.CopertoPath, Plugin.CopertoConfigName), new[] { "<config><IsActive>", "true", "</IsActive></config>" });
            // MainAsync is not public, so it is reached through Call and awaited.
            await (Task)Call(plugin, "MainAsync");
            Assert.True(Plugin.CommonMenu);
            Assert.True(Plugin.PayOnWaiter);
            // 90 seconds come back as 90000 ms.
            Assert.Equal(90000, Plugin.MenuUpdatePeriod);
            Assert.False(Plugin.AutoUpdate);
            Assert.Equal((2, ""), (Plugin.DynamicQRcodeType, Plugin.BillQRcode));
            // After the start the file is written back with its last line emptied.
            Assert.Equal(new[] { "False", "True", "False", "866", "0", "30", "90", "0", "" }, File.ReadAllLines(Plugin.ConfigPath));   // PayOnWaiter as read
            // Both timers run once MainAsync returns, though the start then fails.
            Assert.True(plugin.LockingOrdersTimer.Enabled && plugin.TransactionTimer.Enabled);
            Assert.True(Logged("SmartOrderPlugin Main Error: Could not load file or assembly 'PresentationFramework"));   // onIdle needs WPF

            // A second start on the same plugin reads the file again; this one has only eight
            // lines.
            File.WriteAllLines(Plugin.ConfigPath, new[] { "False", "False", "True", "", "1", "60", "120", "1" });
            await (Task)Call(plugin, "MainAsync");
            Assert.False(Plugin.PayOnWaiter);
            // Without a ninth line the QR settings are an empty bill code and type 0.
            Assert.Equal(("", 0), (Plugin.BillQRcode, Plugin.DynamicQRcodeType));
        }
        finally { plugin.Dispose(); File.Delete(Plugin.ConfigPath); File.Delete(Plugin.CopertoCfg); }
    }

    [Fact]
    public async Task FirstStartWithoutConfigWritesTheDefaultMenuPeriodInSeconds()
    {
        Host.Reset();
        // The host loads the plug-in afresh, so its settings hold their defaults.
        var type = new System.Runtime.Loader.AssemblyLoadContext("fresh").LoadFromAssemblyPath(typeof(Plugin).Assembly.Location).GetType(typeof(Plugin).FullName);
        // The instance comes from the new load context, whose Plugin is a different type, so it is
        // held as IDisposable and its members are reached by reflection.
        var plugin = (IDisposable)Activator.CreateInstance(type);
        // Without a config file, MainAsync has to write one.
        File.Delete(Plugin.ConfigPath);
        try
        {
            await (Task)type.GetMethod("MainAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
            Assert.Equal("120", File.ReadAllLines(Plugin.ConfigPath)[6]);   // two minutes, read back as 120000 ms
        }
        finally { plugin.Dispose(); File.Delete(Plugin.ConfigPath); }
    }

    [Fact]
    public void OpenOrdersEnterAllOrdersAChangedOpenOneStaysAndAClosedOneLeaves()
    {
        Host.Reset();
        // AllOrders is static and would still hold orders from earlier tests.
        Plugin.AllOrders.Clear();
        var open = new HostStub.Order { Number = 1, Reserve = new Reserve() };   // a banquet's: Threads' export leaves it to the subscription
        var closed = new HostStub.Order { Number = 2, Status = OrderStatus.Closed };
        Host.Data.Orders.AddRange(new[] { open, closed });
        var plugin = new Plugin();
        // Subscription lets host order events reach the plug-in.
        plugin.Subscription();
        // Waits until Threads.OrdersStat is 1, then reads the ids under InternalConfig.LockOrders.
        Guid[] Held() { WaitFor(() => Threads.OrdersStat == 1); lock (InternalConfig.LockOrders) return Plugin.AllOrders.Select(o => o.OrderId).ToArray(); }   // Threads' export writes there too
        // The closed order never enters the list.
        Assert.Equal(new[] { open.Id }, Held());

        // A guest added to the open order makes the plug-in take its new version.
        Host.Operations.AddOrderGuest(open, "Ugo");
        Assert.Equal(new[] { open.Id }, Held());   // replaced, not dropped
        // A change to an order that is already closed does not add it.
        Host.Notifications.Raise(Host.Notifications.OrderChangedSubject, (IOrder)closed);
        open.Status = OrderStatus.Closed;
        // Once the open order is closed, its change notification removes it.
        Host.Notifications.Raise(Host.Notifications.OrderChangedSubject, (IOrder)open);
        Assert.Empty(Held());

        // An order created through the host after the subscription enters the list.
        var created = Host.Operations.CreateOrder(Resto.Front.Api.Data.Orders.OrderType.Regular);
        Assert.Equal(new[] { created.Id }, Held());
        plugin.Dispose();
    }

    [Fact]
    public void LogWritesItsFileOnlyInDebugModeAndAlwaysTellsTheHost()
    {
        Host.Reset();
        // With a log date 91 days old, NightLog is expected to move it to within the last minute.
        Plugin._logDate = DateTime.Now.AddDays(-91);
        Plugin.NightLog();
        Assert.True(Plugin._logDate > DateTime.Now.AddMinutes(-1));
        // The log file is named by the date NightLog set; a file of that name left from before is
        // removed first.
        var file = Path.Combine(Plugin.PluginConfigsPath, "SmartOrder_" + Plugin._logDate.ToString("yyyyMMdd") + ".log");
        if (File.Exists(file)) File.Delete(file);

        Plugin.DebugMode = false;
        // With debug mode off the line must not reach the file.
        Plugin.Log("quiet line");
        Assert.DoesNotContain("quiet line", File.Exists(file) ? File.ReadAllText(file) : "");
        Plugin.DebugMode = true;
        Plugin.Log("debug line");
        Assert.Contains("debug line", File.ReadAllText(file));
        // The host log gets both lines, whatever the mode.
        Assert.True(Logged("quiet line") && Logged("debug line"));
        File.Delete(file);
    }

    [Fact]
    public void MenuButtonRefusesWithoutCopertoConfigAndOpensTheWindowWithIt()
    {
        Host.Reset();
        var plugin = new Plugin();
        var vm = new ViewManager();
        // A path in a folder that does not exist: the button refuses with a single popup.
        Plugin.CopertoCfg = Path.Combine(Path.GetTempPath(), "no-such-dir", "CopertoConfig.xml");
        Host.Operations.ClickPluginsMenuButton(Plugin.SmartOrder, vm);
        Assert.Equal("Setup Refused", Assert.Single(vm.Popups).Key);

        // With an existing file the button goes on to open the window, and no second popup
        // appears.
        Plugin.CopertoCfg = Path.GetTempFileName();
        Host.Operations.ClickPluginsMenuButton(Plugin.SmartOrder, vm);
        Assert.Single(vm.Popups);
        Assert.True(Logged("Plug-in menu button"));   // the window needs WPF: the host logs the failure
        File.Delete(Plugin.CopertoCfg);
        plugin.Dispose();
    }

    [Fact]
    public void CafeSessionOpeningRunsTheSessionReport()
    {
        Host.Reset();
        var plugin = new Plugin();
        // The host's cafe-session-opening event carries a printer and a view manager.
        Host.Notifications.CafeSessionOpeningSubject.OnNext((new ReceiptPrinter(), new ViewManager()));
        WaitFor(() => Logged("ReportOnCafeSession Error"));   // ends at the WPF dispatcher restart
        plugin.Dispose();
    }

    [Fact]
    public void HostSettingsChangeReloadsWhatTheStartLoaded()
    {
        Host.Reset();
        var plugin = new Plugin();
        // A waiter's credentials, which the reload must clear.
        Plugin.Sections = new List<SmartOrderPlugin.Section>();
        Plugin.waiterCreds.Add(new WaiterCredentials { Pin = "1" });
        Host.Notifications.Raise(Host.Notifications.SettingsChangedSubject, (Resto.Front.Api.Data.Organization.IRestaurant)Host.Data.Restaurant);
        WaitFor(() => Plugin.waiterCreds.Count == 0);   // the waiters are read again: every sign-in ends
        plugin.Dispose();
    }

    [Fact]
    public void DeviceOpeningAnOrderLocksItUntilItUnlocksOrTheLockExpires()
    {
        Host.Reset();
        Plugin.LockedOrders.Clear();
        var plugin = new Plugin();
        // Two orders; the first to be opened gets a lock that is already past its end.
        IOrder kept = Host.Operations.CreateOrder(OrderType.Regular), expired = Host.Operations.CreateOrder(OrderType.Regular);
        var device = new OrderFilters2.DeviceLicence { id = Guid.NewGuid() };
        // Returns the value of the last notification the plug-in sent, the JSON list of locked
        // order ids.
        string Open(IOrder o)   // GetOrder behind the licence check
        {
            new OrderFilters2().GetOrder10(new ClientRequest { request = OrderDataExchange.JsonSerializeObject(new RequestJSON { OrderId = o.Id }) }, device);
            return Host.Notifications.Sent.Last().Value;
        }
        var interval = Transaction.interval;
        // A negative interval makes the lock taken on expired end before it is taken; the interval
        // is restored right after, so later locks last normally.
        Transaction.interval = -1000;
        Open(expired);
        Transaction.interval = interval;
        Open(kept);
        Assert.Equal($"[\"{expired.Id}\",\"{kept.Id}\"]", Open(kept));   // renewed, not doubled
        // The lock records the licence id of the device that opened the order.
        Assert.Equal(device.id, Plugin.LockedOrders.Last().License);

        // The timer drops the expired lock and sends the list that remains.
        plugin.LockingOrdersTimerElapsed(null, null);
        Assert.Equal(new KeyValuePair<string, string>(Plugin.SmartOrderLocking, $"[\"{kept.Id}\"]"), Host.Notifications.Sent.Last());
        new OrderFilters2().UnlockOrder80(new ClientRequest { request = OrderDataExchange.JsonSerializeObject(new RequestJSON { OrderId = kept.Id }) });   // the device's UnlockOrder
        // Unlocking the last order leaves no lock.
        Assert.Empty(Plugin.LockedOrders);
        lock (Host.LegacyNotifications.Sent) Assert.Contains(new KeyValuePair<string, string>(Plugin.SmartOrderLocking, "[]"), Host.LegacyNotifications.Sent);   // the first empty list
        plugin.Dispose();
    }

    [Fact]
    public void TransactionTimerDropsTheTransactionsWhoseTimeHasPassed()
    {
        Host.Reset();
        var plugin = new Plugin();
        Plugin.TimedTransactions.Clear();
        // One transaction still within its time, one already a second past.
        var pending = new TimedTransaction { timeOut = DateTime.Now.AddMinutes(1), request = new ClientRequest { command = "None" } };
        Plugin.TimedTransactions.Add(pending);
        Plugin.TimedTransactions.Add(new TimedTransaction { timeOut = DateTime.Now.AddSeconds(-1), request = new ClientRequest { command = "None" } });
        // TransactionTimerElapsed is not public; its sender and arguments are both null here.
        Call(plugin, "TransactionTimerElapsed", null, null);
        Assert.Equal(new[] { pending }, Plugin.TimedTransactions);
        plugin.Dispose();
    }

    [Fact]
    public void DisposeRemovesTheButtonAndStopsFollowingTheHost()
    {
        Host.Reset();
        Plugin.AllOrders.Clear();
        var plugin = new Plugin();
        // Subscribed first, so Dispose has subscriptions to end.
        plugin.Subscription();
        plugin.Dispose();
        // Dispose removes the plug-in's menu button from the host and stops the transaction timer.
        Assert.Empty(Host.Data.PluginMenuButtons);
        Assert.False(plugin.TransactionTimer.Enabled);
        // An order created after Dispose no longer reaches AllOrders.
        Host.Operations.CreateOrder(Resto.Front.Api.Data.Orders.OrderType.Regular);
        Assert.Empty(Plugin.AllOrders);
    }
}
