// The in-memory host stand-in: a plain restaurant kept in lists, behind PluginContext.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace HostStub
{
    /// <summary>
    /// The running host. Fill Host.Data, raise notifications through Host.Notifications.*Subject,
    /// read what the plug-in sent from Host.Notifications.Notified/Sent and Host.Log.Lines.
    /// Reset() starts again from an empty restaurant with fresh notification subjects.
    /// </summary>
    public static partial class Host
    {
        static Host() { Reset(); }

        public static HostData Data { get; private set; }
        public static Operations Operations { get; private set; }
        public static Notifications Notifications { get; private set; }
        public static LegacyNotifications LegacyNotifications { get; private set; }
        public static Log Log { get; private set; }
        public static Licence Licence { get; } = new Licence();

        public static void Reset()
        {
            Data = new HostData();
            Notifications = new Notifications();
            LegacyNotifications = new LegacyNotifications();
            Log = new Log();
            Operations = new Operations(Data);
        }
    }

    /// <summary>Everything the host knows. Lists are public: add to them to fill the host.</summary>
    public sealed partial class HostData
    {
        /// <summary>The host's cafe session opens when the host starts.</summary>
        public HostData()
        {
            Restaurants.Add(Restaurant);
            GlobalProperties["ServerSessionStartTime"] = DateTime.Now;
        }

        public Restaurant Restaurant { get; } = new Restaurant { Name = "Restaurant" };
        public List<Restaurant> Restaurants { get; } = new List<Restaurant>();
        public IEnumerable<Section> Sections => Restaurants.SelectMany(r => r.Sections);
        public bool SectionsTimelinesEnabled { get; set; }
        public Restaurant SelectedRestaurant { get; set; }
        public Guid CurrentSectionId { get; set; }
        public List<Table> Tables { get; } = new List<Table>();
        public List<ProductGroup> Groups { get; } = new List<ProductGroup>();
        public List<Product> Products { get; } = new List<Product>();
        public List<ProductScale> Scales { get; } = new List<ProductScale>();
        public List<CompoundItemTemplate> CompoundItemTemplates { get; } = new List<CompoundItemTemplate>();
        public List<StopList> StopLists { get; } = new List<StopList>();
        public QuickMenu QuickMenu { get; set; } = new QuickMenu { Name = "Menu" };
        public List<PriceCategory> PriceCategories { get; } = new List<PriceCategory>();
        public PriceCategory CurrentVisitPriceCategory { get; set; }
        public List<DiscountType> DiscountTypes { get; } = new List<DiscountType>();
        public List<RemovalType> RemovalTypes { get; } = new List<RemovalType>();
        public List<User> Users { get; } = new List<User>();
        public User DefaultOperator { get; set; }
        public List<Client> Clients { get; } = new List<Client>();
        public List<Reserve> Reserves { get; } = new List<Reserve>();
        public List<Order> Orders { get; } = new List<Order>();
        public Dictionary<string, object> GlobalProperties { get; } = new Dictionary<string, object>();
        /// <summary>The buttons plug-ins added to the plug-ins menu, by caption.</summary>
        public List<KeyValuePair<string, Action<(IViewManager vm, IReceiptPrinter printer)>>> PluginMenuButtons { get; } = new List<KeyValuePair<string, Action<(IViewManager vm, IReceiptPrinter printer)>>>();
        /// <summary>How many times the plug-in called SubmitChanges.</summary>
        public int SubmittedChanges { get; set; }
        /// <summary>Copies of each order as last created or saved, for CancelOrderChanges.</summary>
        internal Dictionary<Guid, Order> Saved { get; } = new Dictionary<Guid, Order>();
    }

    /// <summary>The host's operations on HostData; changes are made at once and notified.</summary>
    public sealed partial class Operations : IOperationService
    {
        private readonly HostData data;
        private readonly User user;

        public Operations(HostData data, User asUser = null) { this.data = data; user = asUser; }

        private static Notifications Notices => Host.Notifications;

        public bool RestaurantSectionsTimelinesEnabled => data.SectionsTimelinesEnabled;
        public Guid CurrentSectionId => data.CurrentSectionId;
        public IRestaurant GetSelectedRestaurant() => data.SelectedRestaurant ?? data.Restaurant;
        public IReadOnlyList<IRestaurant> GetRestaurants() => data.Restaurants.ToList();
        public IReadOnlyList<IRestaurantSection> GetRestaurantSections() => data.Sections.ToList();
        public IReadOnlyList<IRestaurantSection> GetSections() => data.Sections.ToList();
        public IRestaurantSection GetSectionById(string id) => Guid.TryParse(id, out var g) ? data.Sections.FirstOrDefault(s => s.Id == g) : null;
        public string GetNameTemplateForTable(ITable table) => table.Name;
        public IReadOnlyList<TableSmallInfo> GetTablesUnderSessionMainTable(ITableSession session) =>
            (session?.Tables ?? new List<ITable>()).Select(t => new TableSmallInfo
            { Id = t.Id, Name = t.Name, Section = t.Section, State = (t as Table)?.State ?? EntityState.Normal }).ToList();

        public IReadOnlyList<IProduct> GetProducts() => data.Products.ToList();
        public IProduct GetProductById(Guid id) => data.Products.FirstOrDefault(p => p.Id == id);
        public IProduct GetProductById(string id) => Guid.TryParse(id, out var g) ? GetProductById(g) : null;
        public IReadOnlyDictionary<Guid, IProductGroup> GetProductGroups() => data.Groups.ToDictionary(g => g.Id, g => (IProductGroup)g);
        public IReadOnlyList<IStopList> GetStopLists() => data.StopLists.ToList();
        public IQuickMenu GetQuickMenu() => data.QuickMenu;
        public IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates() => data.CompoundItemTemplates.ToList();
        /// <summary>
        /// includeDeleted is ignored, so every scale is returned whether deleted or not, whereas
        /// Resto.Front.Api leaves deleted scales out when it is false.
        /// </summary>
        public IReadOnlyList<IProductScale> GetProductsScales(bool includeDeleted) => data.Scales.ToList();
        public IPriceCategory GetProductPriceCategoryForCurrentVisit(IProduct product) => data.CurrentVisitPriceCategory;
        public IReadOnlyList<IPriceCategory> GetPriceCategories() => data.PriceCategories.ToList();
        public IReadOnlyList<IDiscountType> GetDiscountTypes() => data.DiscountTypes.ToList();
        public IReadOnlyList<IRemovalType> GetRemovalTypes() => data.RemovalTypes.ToList();

        public IUser GetDefaultOperator() => user ?? data.DefaultOperator;
        /// <summary>The same host, acting as the given user (as default operator).</summary>
        public IOperationService AsAnotherUser(Guid userId, Guid terminalId) =>
            new Operations(data, data.Users.FirstOrDefault(u => u.Id == userId) ?? throw new InvalidOperationException("No user " + userId));
        public IReadOnlyList<IClient> GetClients() => data.Clients.ToList();
        public IReadOnlyList<IReserve> GetReserves() => data.Reserves.ToList();

        public void SetBanquet(IOrder order, IReserve reserve)
        {
            var o = order as Order ?? throw new ArgumentException("Not an order of this host");
            o.Reserve = reserve;
            Commit(o, "SetBanquet");
            Notices.Raise(Notices.ReserveChangedSubject, reserve);
        }

        public IReadOnlyList<IOrder> GetOrders() { lock (data) return data.Orders.ToList(); }
        public IReadOnlyList<IDeliveryOrder> GetActiveDeliveryOrders()
        {
            lock (data) return data.Orders.OfType<DeliveryOrder>().Where(o => !o.Deleted && o.Status != OrderStatus.Closed).ToList();
        }
        public IOrder GetOrderById(Guid id) => GetOrdersByIdOrNumber(id) ?? throw new InvalidOperationException("No order " + id);
        public IOrder GetOrdersByIdOrNumber(Guid id) { lock (data) return data.Orders.FirstOrDefault(o => o.Id == id); }

        public IOrder CreateOrder(OrderType type)
        {
            Order order;
            lock (data)
            {
                order = new Order { Type = type, Number = NextOrderNumber(), Developer = GetDefaultOperator() };
                data.Orders.Add(order);
            }
            Commit(order, "CreateOrder", true);
            return order;
        }

        private int NextOrderNumber() => data.Orders.Count == 0 ? 1 : data.Orders.Max(o => o.Number) + 1;

        public void SaveOrder(IOrder order)
        {
            var o = order as Order ?? throw new ArgumentException("Not an order of this host");
            lock (data)
            {
                var i = data.Orders.FindIndex(x => x.Id == o.Id);
                if (i < 0) data.Orders.Add(o); else data.Orders[i] = o;
            }
            Commit(o, "SaveOrder", true);
        }

        /// <summary>Puts back the order as it was last created or saved.</summary>
        public void CancelOrderChanges(IOrder order)
        {
            var o = order as Order ?? throw new ArgumentException("Not an order of this host");
            Order saved;
            lock (data) if (!data.Saved.TryGetValue(o.Id, out saved)) return;
            o.RestoreFrom(saved);
            Changed(o);
        }

        public void DeleteOrder(IOrder order, string reason)
        {
            var o = order as Order ?? throw new ArgumentException("Not an order of this host");
            o.Deleted = true;
            o.Status = OrderStatus.Deleted;
            o.DeletedWithWriteoff = DeletionType.DeletedWithoutWriteoff;
            o.DeletedWithoutWriteoffDate = DateTime.Now;
            o.DeletionReason = reason;
            Commit(o, "DeleteOrder");
        }

        /// <summary>
        /// The host is already changed by each operation when it is called, so this only counts the
        /// call and applies nothing, whereas Resto.Front.Api applies the submitted edit session's
        /// changes here.
        /// </summary>
        public void SubmitChanges() => data.SubmittedChanges++;

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            var button = new KeyValuePair<string, Action<(IViewManager vm, IReceiptPrinter printer)>>(caption, callback);
            lock (data) data.PluginMenuButtons.Add(button);
            return System.Reactive.Disposables.Disposable.Create(() => { lock (data) data.PluginMenuButtons.Remove(button); });
        }

        /// <summary>A click on the plug-ins menu button; the host logs what the plug-in throws.</summary>
        public void ClickPluginsMenuButton(string caption, IViewManager vm)
        {
            try { data.PluginMenuButtons.First(b => b.Key == caption).Value((vm, new ReceiptPrinter())); }
            catch (Exception e) { Host.Log.Error("Plug-in menu button " + caption + ": " + e.Message); }
        }

        public dynamic GetGlobalProperty(string name) { lock (data) return data.GlobalProperties.TryGetValue(name, out var v) ? v : null; }
        public void SetGlobalProperty(string name, object value) { lock (data) data.GlobalProperties[name] = value; }

        /// <summary>A delivery order is notified through DeliveryOrderChanged, any other through OrderChanged.</summary>
        private static void Changed(IOrder order)
        {
            if (order is IDeliveryOrder d) Notices.Raise(Notices.DeliveryOrderChangedSubject, d);
            else Notices.Raise(Notices.OrderChangedSubject, order);
        }

        /// <summary>Logs the command on the order, keeps a copy for CancelOrderChanges when it creates or saves the order (saved), and notifies.</summary>
        private void Commit(Order order, string command, bool saved = false)
        {
            lock (data)
            {
                order.CommandLog = order.CommandLog.Append(new OrderCommand { Name = command }).ToList();
                if (saved) data.Saved[order.Id] = order.Copy();
            }
            Changed(order);
        }

        public IReadOnlyList<IUser> GetUsers() => data.Users.ToList();
    }
}
