// The in-memory host stand-in: plain entity classes behind the host API interfaces (public, so the
// plug-in can also reach them through dynamic).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Delivery;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace HostStub
{
    public abstract partial class Named
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    public partial class Restaurant : Named, IRestaurant
    {
        public List<Section> Sections { get; } = new List<Section>();
        IReadOnlyList<IRestaurantSection> IRestaurant.Sections => Sections;
    }

    public partial class Section : Named, IRestaurantSection
    {
        public SectionDeliveryType DefaultDeliveryType { get; set; }
        public IQuickMenu QuickMenu { get; set; }
        public Dictionary<IProduct, IReadOnlyList<IPriceCategory>> ProductPriceCategories { get; } = new Dictionary<IProduct, IReadOnlyList<IPriceCategory>>();
        IReadOnlyDictionary<IProduct, IReadOnlyList<IPriceCategory>> IRestaurantSection.ProductPriceCategories => ProductPriceCategories;
        public IQuickMenuItem FindQuickMenuItem(IProduct product) =>
            QuickMenu?.Pages.SelectMany(p => p.Children).OfType<IQuickMenuProductItem>().FirstOrDefault(i => i.Product == product);
        public IReadOnlyList<IProduct> GetNomenclatureProducts(bool includeHidden) =>
            Host.Data.Products.Where(p => !p.ExcludedSections.Contains(this) && (includeHidden || !p.IsHidden)).ToList<IProduct>();
        public IReadOnlyList<ITable> Tables => Host.Data.Tables.Where(t => t.Section == this).ToList<ITable>();
    }

    public partial class Table : Named, ITable
    {
        public IRestaurantSection Section { get; set; }
        public EntityState State { get; set; }
    }

    public partial class TableSession : ITableSession
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public List<Table> Tables { get; } = new List<Table>();
        IReadOnlyList<ITable> ITableSession.Tables => Tables;
    }

    public partial class ProductGroup : Named, IProductGroup
    {
        public int SortIndex { get; set; }
        private string displayName;
        public string DisplayName { get => displayName ?? Name; set => displayName = value; }
        public string Code { get; set; }
        public IProductGroup Parent { get; set; }
        public IProductGroup RootGroup => Parent?.RootGroup ?? this;
        public List<IProductNode> Children { get; } = new List<IProductNode>();
        IReadOnlyList<IProductNode> IProductGroup.Children => Children;
        public ICollection<IRestaurantSection> ExcludedSections { get; } = new List<IRestaurantSection>();
        public IPicture Image { get; set; } = new Picture();
        public List<IImage> Images { get; } = new List<IImage>();
        IReadOnlyList<IImage> IProductGroup.Images => Images;
    }

    public partial class Product : Named, IProduct
    {
        public int SortIndex { get; set; }
        private string displayName;
        public string DisplayName { get => displayName ?? Name; set => displayName = value; }
        public IProductGroup ParentGroup { get; set; }
        public ProductType ProductType { get; set; }
        public OrderItemType OrderItemType { get; set; }
        public decimal DefaultPrice { get; set; }
        public List<IProductPrice> Prices { get; } = new List<IProductPrice>();
        IReadOnlyList<IProductPrice> IProduct.Prices => Prices;
        public bool IsHidden { get; set; }
        public bool IsDeleted { get; set; }
        public bool DoNotPrintInCooking { get; set; }
        public string MeasureUnit { get; set; }
        public IAccountingCategory AccountingCategory { get; set; }
        public IProductCategory Category { get; set; }
        public int SortIndexInMenu { get; set; }
        public int SortIndexInCategory { get; set; }
        public decimal DefaultIncrement { get; set; } = 1;
        public decimal DefaultGramsAmount { get; set; }
        public decimal GramsAmountIncrement { get; set; }
        public bool LimitClientGramsAmount { get; set; }
        public decimal ClientGramsAmountLimit { get; set; }
        public decimal IncrementStep { get; set; } = 1;
        public bool CountInCompoundPortions { get; set; }
        public LowBalanceStopMode StopModeInLowBalance { get; set; }
        public ICollection<IRestaurantSection> ExcludedSections { get; } = new List<IRestaurantSection>();
        public IPicture Image { get; set; } = new Picture();
        public List<IImage> Images { get; } = new List<IImage>();
        IReadOnlyList<IImage> IProduct.Images => Images;
        public IUser User { get; set; }
    }

    public partial class Picture : IPicture { public Stream Image { get; set; } }

    public partial class Image : IImage
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public byte[] Bytes { get; set; }
        public string Url { get; set; }
        public string GetUrl() => Url;
    }

    public partial class ProductPrice : IProductPrice
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid PriceCategoryId { get; set; }
        public decimal Price { get; set; }
    }

    public partial class PriceCategory : Named, IPriceCategory { public bool IsDeleted { get; set; } }
    public partial class ProductCategory : Named, IProductCategory { }
    public partial class AccountingCategoryGroup : Named, IAccountingCategoryGroup { }
    public partial class AccountingCategory : Named, IAccountingCategory { public IAccountingCategoryGroup Group { get; set; } }
    public partial class RemovalType : Named, IRemovalType { }
    public partial class PaymentType : Named, IPaymentType { }
    public partial class OrderTypeInfo : Named, IOrderType { }
    public partial class Terminal : Named, ITerminal { }
    public partial class TerminalsGroup : Named, ITerminalsGroup { }
    public partial class PointOfSale : Named, IPointOfSale { }

    public partial class DiscountType : Named, IDiscountType
    {
        public bool Fixed { get; set; }
        public bool IsDeleted { get; set; }
        public decimal? MinSum { get; set; }
        public decimal Percent { get; set; }
        public List<IPriceCategory> PriceCategories { get; } = new List<IPriceCategory>();
        IReadOnlyList<IPriceCategory> IDiscountType.PriceCategories => PriceCategories;
    }

    public partial class ProductScale : Named, IProductScale
    {
        public IProduct Product { get; set; }
        public List<IProductSize> Sizes { get; } = new List<IProductSize>();
        IReadOnlyList<IProductSize> IProductScale.Sizes => Sizes;
    }

    public partial class ProductSize : Named, IProductSize
    {
        public bool IsDefault { get; set; }
        public decimal Multiplier { get; set; } = 1;
        public string PortionCode { get; set; }
        public string PortionName { get; set; }
        public decimal Price { get; set; }
    }

    public partial class CompoundItemTemplate : Named, ICompoundItemTemplate
    {
        public int SortIndex { get; set; }
        public IProductCategory Category { get; set; }
        public List<ICompoundComponentsGroup> MandatoryComponentsGroups { get; } = new List<ICompoundComponentsGroup>();
        public List<ICompoundComponentsGroup> OptionalComponentsGroups { get; } = new List<ICompoundComponentsGroup>();
        IReadOnlyList<ICompoundComponentsGroup> ICompoundItemTemplate.MandatoryComponentsGroups => MandatoryComponentsGroups;
        IReadOnlyList<ICompoundComponentsGroup> ICompoundItemTemplate.OptionalComponentsGroups => OptionalComponentsGroups;
    }

    public partial class CompoundComponentsGroup : ICompoundComponentsGroup
    {
        public bool IsMandatory { get; set; }
        public List<ICompoundComponent> Components { get; } = new List<ICompoundComponent>();
        IReadOnlyList<ICompoundComponent> ICompoundComponentsGroup.Components => Components;
    }

    public partial class CompoundComponent : ICompoundComponent
    {
        public IProduct Product { get; set; }
        public IProductGroup ProductGroup { get; set; }
        public IProduct ModifierProduct { get; set; }
        public decimal DefaultAmount { get; set; }
        public decimal AmountIncrement { get; set; }
        public int DefaultAmountIncrementsCount { get; set; }
        public bool LimitAmount { get; set; }
        public decimal AmountLimit { get; set; }
        public decimal Amount { get; set; }
        public int AmountIncrementsCount { get; set; }
    }

    public partial class QuickMenu : IQuickMenu
    {
        public string Name { get; set; }
        public List<QuickMenuPage> Pages { get; } = new List<QuickMenuPage>();
        IReadOnlyList<IQuickMenuPage> IQuickMenu.Pages => Pages;
    }

    public partial class QuickMenuPage : IQuickMenuPage
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public int SortIndex { get; set; }
        public bool IsDefaultFiller { get; set; }
        public bool IsDefaultSelfServiceFiller { get; set; }
        public List<IQuickMenuItem> Children { get; } = new List<IQuickMenuItem>();
        IReadOnlyList<IQuickMenuItem> IQuickMenuPage.Children => Children;
    }

    public abstract partial class QuickMenuItem : IQuickMenuItem
    {
        public string Caption { get; set; }
        public int SortIndex { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool IsDefaultFiller { get; set; }
        public List<IQuickMenuCommandSet> Commands { get; } = new List<IQuickMenuCommandSet>();
        IReadOnlyList<IQuickMenuCommandSet> IQuickMenuItem.Commands => Commands;
    }

    public partial class QuickMenuProductItem : QuickMenuItem, IQuickMenuProductItem
    {
        public IProduct Product { get; set; }
        public IProductScale ProductScale { get; set; }
    }

    public partial class QuickMenuGroupItem : QuickMenuItem, IQuickMenuGroupItem { public IProductGroup ProductGroup { get; set; } }

    public partial class QuickMenuCommandSet : IQuickMenuCommandSet
    {
        public List<IQuickMenuCommand> Commands { get; } = new List<IQuickMenuCommand>();
        IReadOnlyList<IQuickMenuCommand> IQuickMenuCommandSet.Commands => Commands;
    }

    public partial class QuickMenuCommand : IQuickMenuCommand { public CommandTypeBinding CommandType { get; set; } }

    /// <summary>A stop list: the products and groups (with their products) it stops.</summary>
    public partial class StopList : IStopList, IStopListContent
    {
        public List<IProduct> Nomenclature { get; } = new List<IProduct>();
        public Dictionary<IProductGroup, IReadOnlyList<IProduct>> Groups { get; } = new Dictionary<IProductGroup, IReadOnlyList<IProduct>>();
        IStopListContent IStopList.Type => this;
        IReadOnlyList<IProduct> IStopListContent.Nomenclature => Nomenclature;
        IReadOnlyDictionary<IProductGroup, IReadOnlyList<IProduct>> IStopListContent.Groups => Groups;
    }

    public partial class User : Named, IUser
    {
        public UserType Type { get; set; }
        public string DisplayName => Name;
        public List<IUserProfile> Profiles { get; } = new List<IUserProfile>();
        IReadOnlyList<IUserProfile> IUser.Profiles => Profiles;
    }

    public partial class UserProfile : IUserProfile { public IRestaurantSection Section { get; set; } }
    public partial class Credentials : ICredentials { public IUser User { get; set; } }

    /// <summary>Commands replace its lists (and its items' modifier lists) instead of changing them, so a reader that holds them keeps them as they were.</summary>
    public partial class Order : IOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public OrderType Type { get; set; }
        public OrderStatus Status { get; set; }
        public bool Deleted { get; set; }
        public bool Canceled { get; set; }
        public DeletionType DeletedWithWriteoff { get; set; } = DeletionType.NotDeleted;
        public DateTime? DeletedWithoutWriteoffDate { get; set; }
        public string DeletionReason { get; set; }
        public bool IsPreliminary { get; set; }
        public DateTimeOffset OpenTime { get; set; } = DateTimeOffset.Now;
        public DateTimeOffset CloseTime { get; set; }
        public DateTime? ReadyPayTime { get; set; }
        public IPrechequeInfo PrechequeInfo { get; set; } = new PrechequeInfo();
        public IPrepayInfo PrepayInfo { get; set; }
        public IUser Developer { get; set; }
        public IUser Closer { get; set; }
        public ICreationDevice CreationDevice { get; set; }
        public ITableSession Session { get; set; }
        public Guid? TableId { get; set; }
        public ITable Table { get; set; }
        public IRestaurantSection Section { get; set; }
        public IReserve Reserve { get; set; }
        public int GuestsCount { get; set; }
        public decimal Sum { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal ChangeSum { get; set; }
        public List<IOrderRootItem> Items { get; set; } = new List<IOrderRootItem>();
        IReadOnlyList<IOrderRootItem> IOrder.Items => Items;
        public List<IPayment> Payments { get; set; } = new List<IPayment>();
        IReadOnlyList<IPayment> IOrder.Payments => Payments;
        public List<IOrderCommand> CommandLog { get; set; } = new List<IOrderCommand>();
        public IReadOnlyList<IOrderCommand> Commands() => CommandLog;

        /// <summary>A copy whose lists are copied too, so later edits of this order leave it alone.</summary>
        public virtual Order Copy()
        {
            var copy = (Order)MemberwiseClone();
            copy.Items = Items.ToList();
            copy.Payments = Payments.ToList();
            copy.CommandLog = CommandLog.ToList();
            return copy;
        }

        /// <summary>Sets every property back to the value it has in the given copy.</summary>
        public void RestoreFrom(Order saved)
        {
            var copy = saved.Copy();
            foreach (var p in GetType().GetProperties().Where(p => p.CanRead && p.CanWrite)) p.SetValue(this, p.GetValue(copy));
        }
    }

    public partial class DeliveryOrder : Order, IDeliveryOrder
    {
        string IDeliveryOrder.Number => Number.ToString();
        public DeliveryStatus DeliveryStatus { get; set; }
    }

    public partial class PrechequeInfo : IPrechequeInfo { public DateTime? PrechequePrintDate { get; set; } }
    public partial class PrepayInfo : IPrepayInfo { public decimal Sum { get; set; } }
    public partial class CreationDevice : ICreationDevice { public StaffMember Employee { get; set; } }
    public partial class CommandResult : ICommandResult { public string Message { get; set; } }

    public partial class OrderCommand : IOrderCommand
    {
        public string Name { get; set; }
        public ICommandResult LastExecutionResult { get; set; }
    }

    public partial class Payment : IPayment
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public IPaymentType Type { get; set; }
        public decimal Sum { get; set; }
        public PaymentStatus Status { get; set; }
    }

    public partial class OrderItem : IOrderRootItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public OrderItemType ItemType { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; } = 1;
        public int TrainingGroup { get; set; }
        public OrderItemStatus WorkflowStatus { get; set; }
        public List<IOrderModifierItem> ModifiersItems { get; set; } = new List<IOrderModifierItem>();
        IReadOnlyList<IOrderModifierItem> IOrderRootItem.ModifiersItems => ModifiersItems;
    }

    public partial class OrderProductItem : OrderItem, IOrderProductItem
    {
        public string Name { get; set; }
        public decimal RealSum { get; set; }
        public Guid? GroupId { get; set; }
        public decimal? Quantity { get; set; }
        public decimal Weight { get; set; }
    }

    public partial class OrderCookingItem : OrderItem, IOrderCookingItem
    {
        public OrderCookingItem() { ItemType = OrderItemType.Cooking; }
        public decimal Quantity { get; set; } = 1;
        public decimal Weight { get; set; }
    }

    public partial class ServiceParams : Named, IServiceRegisterItemParams
    {
        public string DisplayName { get; set; }
        public IProductGroup ParentGroup { get; set; }
    }

    public partial class OrderServiceItem : OrderItem, IOrderServiceItem
    {
        public OrderServiceItem() { ItemType = OrderItemType.Service; }
        public IServiceRegisterItemParams Service { get; set; }
        IServiceRegisterItemParams IOrderServiceItem.Product => Service;
        public decimal? Quantity { get; set; }
    }

    public partial class OrderCompoundItem : OrderItem, IOrderCompoundItem
    {
        public OrderCompoundItem() { ItemType = OrderItemType.Compound; }
        public List<IOrderRootItem> RootItems { get; } = new List<IOrderRootItem>();
        IReadOnlyList<IOrderRootItem> IOrderCompoundItem.RootItems => RootItems;
    }

    public partial class OrderCombo : OrderItem, IOrderCombo
    {
        public List<IOrderComboGroup> Items { get; } = new List<IOrderComboGroup>();
        IReadOnlyList<IOrderComboGroup> IOrderCombo.Items => Items;
    }

    public partial class OrderComboGroup : IOrderComboGroup
    {
        public IComboGroup Group { get; set; }
        public List<IComboGroupProduct> Items { get; } = new List<IComboGroupProduct>();
        IReadOnlyList<IComboGroupProduct> IOrderComboGroup.Items => Items;
        public IProductCategory DefaultIncluded { get; set; }
    }

    public partial class ComboGroup : Named, IComboGroup { }

    public partial class ComboGroupProduct : IComboGroupProduct
    {
        public IProductCategory ProductCategory { get; set; }
        public IProduct Product { get; set; }
    }

    public partial class OrderModifierItem : IOrderModifierItem
    {
        public ModifierType ModifierType { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; } = 1;
    }

    public partial class Reserve : IReserve
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public ReserveStatus Status { get; set; }
        public Guid? IncomingOrderId { get; set; }
        public DateTime? PreorderTime { get; set; }
        public DateTime ChangeDate { get; set; } = DateTime.Now;
        public IUser Creator { get; set; }
        public IReserveContacts Contacts { get; set; } = new ReserveContacts();
        public int GuestsCount { get; set; }
        public IClient Client { get; set; }
    }

    public partial class ReserveContacts : IReserveContacts
    {
        public string Name { get; set; }
        public string Phone { get; set; }
    }

    public partial class Client : Named, IClient
    {
        public List<IPhone> Phones { get; } = new List<IPhone>();
        public List<IEmail> Emails { get; } = new List<IEmail>();
        public List<IAddress> Addresses { get; } = new List<IAddress>();
        IReadOnlyList<IPhone> IClient.Phones => Phones;
        IReadOnlyList<IEmail> IClient.Emails => Emails;
        IReadOnlyList<IAddress> IClient.Addresses => Addresses;
    }

    public partial class Phone : IPhone
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string PhoneNumber { get; set; }
    }

    public partial class Email : IEmail
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Address { get; set; }
    }

    public partial class Address : IAddress
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public IStreet Street { get; set; }
        public string House { get; set; }
        public string Building { get; set; }
        public string Room { get; set; }
        public string Comment { get; set; }
    }

    public partial class Street : Named, IStreet
    {
        public string District { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }

    public partial class DeliverySettings : IDeliverySettings
    {
        public DeliverySettingsServiceType ServiceType { get; set; }
        public TimeSpan DefaultDeliveryDuration { get; set; }
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }
        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }
        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }
    }
}
