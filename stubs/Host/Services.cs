// The in-memory host stand-in: notifications, log and licence of the host.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Resto.Front.Api;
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

namespace HostStub
{
    /// <summary>
    /// Each notification the plug-in subscribes to is a public subject: a test raises one with
    /// Raise(Host.Notifications.XxxSubject, entity). What the plug-in sends is kept in Notified and Sent.
    /// </summary>
    public sealed partial class Notifications : INotificationService
    {
        public readonly Subject<EntityChangedEventArgs<IOrder>> OrderChangedSubject = new Subject<EntityChangedEventArgs<IOrder>>();
        public readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChangedSubject = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();
        public readonly Subject<EntityChangedEventArgs<IReserve>> ReserveChangedSubject = new Subject<EntityChangedEventArgs<IReserve>>();
        public readonly Subject<EntityChangedEventArgs<IUser>> UserChangedSubject = new Subject<EntityChangedEventArgs<IUser>>();
        public readonly Subject<EntityChangedEventArgs<IProduct>> ProductChangedSubject = new Subject<EntityChangedEventArgs<IProduct>>();
        public readonly Subject<EntityChangedEventArgs<IProductGroup>> ProductGroupChangedSubject = new Subject<EntityChangedEventArgs<IProductGroup>>();
        public readonly Subject<EntityChangedEventArgs<IQuickMenu>> MenuChangedSubject = new Subject<EntityChangedEventArgs<IQuickMenu>>();
        public readonly Subject<EntityChangedEventArgs<IProductGroup>> MenuStructureChangedSubject = new Subject<EntityChangedEventArgs<IProductGroup>>();
        public readonly Subject<EntityChangedEventArgs<IDiscountType>> DiscountTypeChangedSubject = new Subject<EntityChangedEventArgs<IDiscountType>>();
        public readonly Subject<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChangedSubject = new Subject<EntityChangedEventArgs<IPriceCategory>>();
        public readonly Subject<EntityChangedEventArgs<IProductSize>> SizeChangedSubject = new Subject<EntityChangedEventArgs<IProductSize>>();
        public readonly Subject<EntityChangedEventArgs<IProduct>> TechCardChangedSubject = new Subject<EntityChangedEventArgs<IProduct>>();
        public readonly Subject<EntityChangedEventArgs<IProductScale>> ScaleChangedSubject = new Subject<EntityChangedEventArgs<IProductScale>>();
        public readonly Subject<EntityChangedEventArgs<IRemovalType>> RemovalTypeChangedSubject = new Subject<EntityChangedEventArgs<IRemovalType>>();
        public readonly Subject<EntityChangedEventArgs<ITerminal>> TerminalChangedSubject = new Subject<EntityChangedEventArgs<ITerminal>>();
        public readonly Subject<EntityChangedEventArgs<ITerminalsGroup>> TerminalGroupChangedSubject = new Subject<EntityChangedEventArgs<ITerminalsGroup>>();
        public readonly Subject<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChangedSubject = new Subject<EntityChangedEventArgs<IRestaurantSection>>();
        public readonly Subject<EntityChangedEventArgs<ITable>> TableChangedSubject = new Subject<EntityChangedEventArgs<ITable>>();
        public readonly Subject<EntityChangedEventArgs<IDeliverySettings>> DeliverySettingsChangedSubject = new Subject<EntityChangedEventArgs<IDeliverySettings>>();
        public readonly Subject<EntityChangedEventArgs<IRestaurant>> SettingsChangedSubject = new Subject<EntityChangedEventArgs<IRestaurant>>();
        public readonly Subject<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionOpeningSubject = new Subject<(IReceiptPrinter, IViewManager)>();
        public readonly Subject<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionClosingSubject = new Subject<(IReceiptPrinter, IViewManager)>();

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => OrderChangedSubject;
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => DeliveryOrderChangedSubject;
        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged => ReserveChangedSubject;
        public IObservable<EntityChangedEventArgs<IUser>> UserChanged => UserChangedSubject;
        public IObservable<EntityChangedEventArgs<IProduct>> ProductChanged => ProductChangedSubject;
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged => ProductGroupChangedSubject;
        public IObservable<EntityChangedEventArgs<IQuickMenu>> MenuChanged => MenuChangedSubject;
        public IObservable<EntityChangedEventArgs<IProductGroup>> MenuStructureChanged => MenuStructureChangedSubject;
        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged => DiscountTypeChangedSubject;
        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged => PriceCategoryChangedSubject;
        public IObservable<EntityChangedEventArgs<IProductSize>> SizeChanged => SizeChangedSubject;
        public IObservable<EntityChangedEventArgs<IProduct>> TechCardChanged => TechCardChangedSubject;
        public IObservable<EntityChangedEventArgs<IProductScale>> ScaleChanged => ScaleChangedSubject;
        public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged => RemovalTypeChangedSubject;
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged => TerminalChangedSubject;
        public IObservable<EntityChangedEventArgs<ITerminalsGroup>> TerminalGroupChanged => TerminalGroupChangedSubject;
        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged => RestaurantSectionChangedSubject;
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged => TableChangedSubject;
        public IObservable<EntityChangedEventArgs<IDeliverySettings>> DeliverySettingsChanged => DeliverySettingsChangedSubject;
        public IObservable<EntityChangedEventArgs<IRestaurant>> SettingsChanged => SettingsChangedSubject;
        public IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionOpening => CafeSessionOpeningSubject;
        public IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionClosing => CafeSessionClosingSubject;

        public void Raise<T>(Subject<EntityChangedEventArgs<T>> subject, T entity) => subject.OnNext(new EntityChangedEventArgs<T>(entity));

        /// <summary>Objects the plug-in handed to Notify, in order.</summary>
        public List<object> Notified { get; } = new List<object>();
        /// <summary>(type, message) pairs the plug-in sent to all clients, in order.</summary>
        public List<KeyValuePair<string, string>> Sent { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Only stores the object in Notified, so nothing is shown to a user as the host's
        /// notification service would.
        /// </summary>
        public void Notify(object notification) { lock (Notified) Notified.Add(notification); }
        /// <summary>
        /// Only stores the pair in Sent, so no message reaches other clients as the host's service
        /// would deliver it.
        /// </summary>
        public void SendNotificationToAllClients(string type, string message) { lock (Sent) Sent.Add(new KeyValuePair<string, string>(type, message)); }
    }

    public sealed partial class LegacyNotifications : ILegacyNotificationService
    {
        public List<KeyValuePair<string, string>> Sent { get; } = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Like Notifications.SendNotificationToAllClients, this only stores the pair and delivers
        /// nothing to other clients.
        /// </summary>
        public void SendNotificationToAllClients(string type, string message) { lock (Sent) Sent.Add(new KeyValuePair<string, string>(type, message)); }
    }

    /// <summary>Keeps every line logged as "LEVEL text".</summary>
    public sealed partial class Log : ILog
    {
        public List<string> Lines { get; } = new List<string>();
        public void Info(string message) => Add("INFO", message);
        public void Debug(string message) => Add("DEBUG", message);
        public void Error(string message) => Add("ERROR", message);
        /// <summary>
        /// Lines go only to this in-memory list, not into the host's log, and nothing here removes
        /// them, so the list keeps growing.
        /// </summary>
        private void Add(string level, string message) { lock (Lines) Lines.Add(level + " " + message); }
    }

    /// <summary>The licence server: its key holds no module and no parameter.</summary>
    public sealed partial class Licence : ILicensingService, ILicenseKey
    {
        public ILicenseKey LicenseKey => this;
        /// <summary>
        /// Always an empty array, unlike a real licence key, which lists the modules it grants.
        /// </summary>
        public IReadOnlyList<ILicenseModule> Modules { get; } = new ILicenseModule[0];
    }

    /// <summary>The host's view manager: keeps the popups it was asked to show.</summary>
    public sealed partial class ViewManager : IViewManager
    {
        public List<KeyValuePair<string, string>> Popups { get; } = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Only stores the title and message, so no popup appears on screen. Unlike Notified, Sent
        /// and Lines, this list is not locked.
        /// </summary>
        public void ShowOkPopup(string title, string message) => Popups.Add(new KeyValuePair<string, string>(title, message));
    }

    public sealed partial class ReceiptPrinter : IReceiptPrinter { }
}
