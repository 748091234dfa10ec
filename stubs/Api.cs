// Stand-in for the host's plug-in API, written only from the calls the plug-in makes (not the real product).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Delivery;
using Resto.Front.Api.Data.License;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>The host's entry points for a plug-in; here they lead to the in-memory host (HostStub.Host).</summary>
    public static partial class PluginContext
    {
        public static IOperationService Operations => HostStub.Host.Operations;
        public static INotificationService Notifications => HostStub.Host.Notifications;
        public static ILegacyNotificationService LegacyNotifications => HostStub.Host.LegacyNotifications;
        public static ILog Log => HostStub.Host.Log;
        public static ILicensingService Licence => HostStub.Host.Licence;
    }

    /// <summary>A plug-in: the host creates it through its parameterless constructor and disposes it.</summary>
    public partial interface IFrontPlugin : IDisposable { }

    public partial interface IReceiptPrinter { }

    public partial interface ILog
    {
        void Info(string message);
        void Debug(string message);
        void Error(string message);
    }

    public partial interface ILegacyNotificationService
    {
        void SendNotificationToAllClients(string type, string message);
    }

    public partial interface INotificationService : ILegacyNotificationService
    {
        void Notify(object notification);
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<EntityChangedEventArgs<IProduct>> ProductChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IQuickMenu>> MenuChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> MenuStructureChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> SizeChanged { get; }
        IObservable<EntityChangedEventArgs<IProduct>> TechCardChanged { get; }
        IObservable<EntityChangedEventArgs<IProductScale>> ScaleChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminalsGroup>> TerminalGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliverySettings>> DeliverySettingsChanged { get; }
        /// <summary>The host's own settings changed.</summary>
        IObservable<EntityChangedEventArgs<IRestaurant>> SettingsChanged { get; }
        IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionOpening { get; }
        IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionClosing { get; }
    }

    public partial interface IOperationService
    {
        bool RestaurantSectionsTimelinesEnabled { get; }
        Guid CurrentSectionId { get; }
        IRestaurant GetSelectedRestaurant();
        IReadOnlyList<IRestaurant> GetRestaurants();
        IReadOnlyList<IRestaurantSection> GetRestaurantSections();
        IReadOnlyList<IRestaurantSection> GetSections();
        IRestaurantSection GetSectionById(string id);
        string GetNameTemplateForTable(ITable table);
        IReadOnlyList<TableSmallInfo> GetTablesUnderSessionMainTable(ITableSession session);

        IReadOnlyList<IProduct> GetProducts();
        IProduct GetProductById(Guid id);
        IProduct GetProductById(string id);
        IReadOnlyDictionary<Guid, IProductGroup> GetProductGroups();
        IReadOnlyList<IStopList> GetStopLists();
        IQuickMenu GetQuickMenu();
        IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates();
        IReadOnlyList<IProductScale> GetProductsScales(bool includeDeleted);
        IPriceCategory GetProductPriceCategoryForCurrentVisit(IProduct product);
        IReadOnlyList<IPriceCategory> GetPriceCategories();
        IReadOnlyList<IDiscountType> GetDiscountTypes();
        IReadOnlyList<IRemovalType> GetRemovalTypes();

        IUser GetDefaultOperator();
        IOperationService AsAnotherUser(Guid userId, Guid terminalId);
        IReadOnlyList<IClient> GetClients();
        IReadOnlyList<IReserve> GetReserves();
        void SetBanquet(IOrder order, IReserve reserve);

        IReadOnlyList<IOrder> GetOrders();
        IReadOnlyList<IDeliveryOrder> GetActiveDeliveryOrders();
        /// <summary>Throws when no order has the id.</summary>
        IOrder GetOrderById(Guid id);
        /// <summary>Null when no order has the id.</summary>
        IOrder GetOrdersByIdOrNumber(Guid id);
        IOrder CreateOrder(OrderType type);
        void SaveOrder(IOrder order);
        void CancelOrderChanges(IOrder order);
        void DeleteOrder(IOrder order, string reason);
        void SubmitChanges();

        /// <summary>Null when the property was never set.</summary>
        dynamic GetGlobalProperty(string name);
        void SetGlobalProperty(string name, object value);
        IReadOnlyList<IUser> GetUsers();

        /// <summary>Adds a button to the host's plug-ins menu; disposing the result removes it.</summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) { ModuleId = moduleId; }
        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed partial class UsedImplicitlyAttribute : Attribute { }
}

namespace Resto.Front.Api.UI
{
    public partial interface IViewManager
    {
        void ShowOkPopup(string title, string message);
    }
}

namespace Resto.Front.Api.Extensions
{
    public static partial class GuidExtensions
    {
        public static Guid ToRealGuid(this Guid id) => id;
    }
}

namespace Resto.Front.Api.Data.License
{
    public partial interface ILicensingService { ILicenseKey LicenseKey { get; } }
    public partial interface ILicenseKey { IReadOnlyList<ILicenseModule> Modules { get; } }
    public partial interface ILicenseModule
    {
        int Id { get; }
        string Name { get; }
        IReadOnlyList<ILicenseModuleParam> Params { get; }
    }
    public partial interface ILicenseModuleParam
    {
        string Key { get; }
        string Value { get; }
    }
}

namespace Resto.Front.Api.Data.Cheques
{
    public partial class CashCheque { }
    public partial class BillCheque { }
}

namespace Resto.Front.Api.Data.Common
{
    public partial class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity) { Entity = entity; }
        public T Entity { get; }
    }

    public enum EntityState { Normal, Deleted }
}

// Namespaces the plug-in imports without taking a type from them: one internal type makes each exist.
namespace Resto.Front.Api.Data.Cars { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Cooking { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Kitchen { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Localization { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Orders.Services { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Print { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Products { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Settings { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.View { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Data.Visits { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Editors { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.Exceptions { internal static class NamespaceMarker { } }
namespace Resto.Front.Api.SubjectProviders { internal static class NamespaceMarker { } }
