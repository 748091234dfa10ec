// The host's part, and no more: a small restaurant in the stand-in host, the plug-in created as the
// host creates it, a few host events, then what the plug-in logged and holds, and Dispose.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HostStub;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Plugin = SmartOrderPlugin.Plugin;

// The plug-in keeps its files under the user's application data: here a fresh folder for each run.
var appData = Path.Combine(Path.GetTempPath(), "smart-order-example");
if (Directory.Exists(appData)) Directory.Delete(appData, true);
Directory.CreateDirectory(appData);   // GetFolderPath answers "" for a folder that does not exist
Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);

Host.Reset();
var data = Host.Data;
var hall = new Section { Name = "Hall", QuickMenu = data.QuickMenu };
var terrace = new Section { Name = "Terrace", QuickMenu = data.QuickMenu };
data.Restaurant.Sections.AddRange(new[] { hall, terrace });
foreach (var (section, name) in new[] { (hall, "T1"), (hall, "T2"), (terrace, "O1") })
    data.Tables.Add(new Table { Name = name, Section = section });
var drinks = new ProductGroup { Name = "Drinks" };
var food = new ProductGroup { Name = "Food" };
var syrup = new Product { Name = "Syrup", ProductType = ProductType.MODIFIER, ParentGroup = drinks };
var coffee = new Product { Name = "Coffee", DefaultPrice = 3, ParentGroup = drinks };
var soup = new Product { Name = "Soup", DefaultPrice = 6, ParentGroup = food };
drinks.Children.AddRange(new IProductNode[] { coffee, syrup });
food.Children.Add(soup);
data.Groups.AddRange(new[] { drinks, food });
data.Products.AddRange(new[] { coffee, syrup, soup });
var cups = new ProductScale { Name = "Cups", Product = coffee };
cups.Sizes.Add(new ProductSize { Name = "Small", IsDefault = true, Price = 3 });
cups.Sizes.Add(new ProductSize { Name = "Large", Multiplier = 1.5m, Price = 4.5m });
data.Scales.Add(cups);
data.Users.AddRange(new[] { new User { Name = "Anna", Pin = "1111" }, new User { Name = "Boris" } });
data.Users[0].Profiles.Add(new UserProfile { Section = hall });
data.Users[1].Profiles.Add(new UserProfile { Section = terrace });
data.DefaultOperator = data.Users[0];
var order = new HostStub.Order { Number = 1, Table = data.Tables[0], Section = hall };
var latte = new OrderProductItem { Product = coffee, Name = "Coffee", Amount = 2 };
latte.ModifiersItems.Add(new OrderModifierItem { Product = syrup });
order.Items.Add(latte);
data.Orders.Add(order);
data.Orders.Add(new HostStub.DeliveryOrder { Number = 2 });
data.Reserves.Add(new Reserve { Status = ReserveStatus.New, PreorderTime = DateTime.Now.AddHours(2), GuestsCount = 4 });
// The loyalty services' stand-ins: the card service and the custom loyalty service on 127.0.0.1, Como's in the host.
using var cardService = new HostStub.Servers.CardService();
using var loyaltyService = new HostStub.Servers.CustomLoyaltyService();
new HostStub.Servers.ComoService();
// The orders database (OrdersBase.MyBaseUrl), the host's image addresses and the update service (AutoUpdate is on; it offers no newer build).
using var ordersDb = new HostStub.Servers.OrdersDatabase();
using var images = new HostStub.Servers.ImageServer();
using var updates = new HostStub.Servers.Updates();
(SmartOrderPlugin.OrdersBase.MyBaseUrl, SmartOrderPlugin.Common.UpdateServiceUri) = (ordersDb.Address, updates.Address);
var png = Encoding.Latin1.GetBytes("\u0089PNG\r\n\u001a\n\0\0\0\rIHDR\0\0\0\u0009\0\0\0\u0010");   // a 9x16 PNG's header
coffee.Images.Add(new Image { Bytes = png, Url = images.Put("/coffee.png", png) });

// The plug-in's config files, as its setup would leave them (CopertoConfig.xml is read as lines and as XML).
Directory.CreateDirectory(Plugin.PluginConfigsPath);
if (!File.Exists(Plugin.ConfigPath))
    File.WriteAllLines(Plugin.ConfigPath, new[] { "True", "False", "True", "866", "0", "60", "1", "1" });

var plugin = new Plugin();
Thread.Sleep(1500); // the host starts the plug-in through StartTimer, whose STA thread cannot start here
Console.WriteLine("StartTimer could not start MainAsync's STA thread here; running MainAsync as the tests do.");
await (Task)typeof(Plugin).GetMethod("MainAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
// MainAsync clears the loyalty settings: they point at the stand-ins.
(Plugin.iikoCardAddress, Plugin.iikoCardLogin, Plugin.LoyaltySystemAddress) = (cardService.Address, cardService.Login, loyaltyService.Address);

var vm = new ViewManager();
Host.Operations.ClickPluginsMenuButton(Plugin.SmartOrder, vm);
if (!File.Exists(Plugin.CopertoCfg))
{
    Directory.CreateDirectory(Path.GetDirectoryName(Plugin.CopertoCfg));
    File.WriteAllLines(Plugin.CopertoCfg, new[] { "<config><IsActive>", "false", "</IsActive></config>" });
}
Host.Operations.ClickPluginsMenuButton(Plugin.SmartOrder, vm);
Host.Operations.CreateOrder(OrderType.Regular);
Host.Notifications.Raise(Host.Notifications.MenuChangedSubject, (IQuickMenu)data.QuickMenu);
Host.Notifications.CafeSessionOpeningSubject.OnNext((new ReceiptPrinter(), vm));
Thread.Sleep(2500); // the session report waits two seconds before it runs

// MainAsync stopped at onIdle; RunPlugin, which it calls last, starts the listener. A waiter's device logs in on 127.0.0.1.
typeof(Plugin).GetMethod("RunPlugin", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
using (var device = new TcpClient("127.0.0.1", Plugin.PluginPort))
{
    var request = "<Requests><Request request='{\"str\":\"1111\"}'>GetSections</Request></Requests>";
    Console.WriteLine("Request: " + request);
    device.GetStream().Write(Encoding.UTF8.GetBytes(request));
    var reply = new MemoryStream();
    device.GetStream().CopyTo(reply);
    using var zip = new ZipArchive(reply);
    Console.WriteLine("Reply (Response.xml, unzipped): " + new StreamReader(zip.GetEntry("Response.xml").Open()).ReadToEnd());
}

Console.WriteLine("Popups: " + string.Join("; ", vm.Popups.Select(p => p.Key + ": " + p.Value)));
lock (ordersDb) Console.WriteLine("Orders database received: " + string.Join(", ", ordersDb.Orders.Select(o => "#" + SmartOrderPlugin.DeliveryOrder.FromJSON(o).Number)));
Console.WriteLine("Product images stored by Threads' timer: " + Plugin.ProdImageList.Count + "; update service asked " + updates.Calls.Count + " time(s)");
Console.WriteLine("Open orders held: " + string.Join(", ", Plugin.AllOrders.Select(o => "#" + o.Number)));
Console.WriteLine("Sections: " + string.Join(", ", Plugin.Sections.Select(s => s.SectionName)));
Console.WriteLine("Waiters by section: " + string.Join(", ", Plugin.Sections.Select(s => s.SectionName + ": " + string.Join("/", s.Waiters.Select(w => w.Name)))));
Console.WriteLine("Tables by section: " + string.Join(", ", Plugin.Sections.Select(s => s.SectionName + ": " + s.Tables.Count)));
Console.WriteLine("Revisions: total " + Plugin.TotalRevision + ", stop list " + Plugin.StopListRevision + ", options " + Plugin.OptionsRevision);
Console.WriteLine("Host log:");
foreach (var line in Host.Log.Lines.ToList()) Console.WriteLine("  " + line.Split('\n')[0]);
plugin.Dispose();
Console.WriteLine("Disposed.");
