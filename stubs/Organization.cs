// Stand-in for the host's plug-in API, written only from the calls the plug-in makes (not the real product).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Organization.Sections;

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderTypeFillRequirements { None, Required }
    public enum CanDeleteOrdersOutOfCafeSession { Never, Always }
    public enum DeliverySettingsServiceType { None, Courier, SelfService }

    public partial interface IRestaurant
    {
        Guid Id { get; }
        string Name { get; }
        IReadOnlyList<IRestaurantSection> Sections { get; }
    }

    public partial interface ITerminalsGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IPointOfSale
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Organization.Sections
{
    public enum SectionDeliveryType { None, Courier, Pickup }

    public partial interface IRestaurantSection
    {
        Guid Id { get; }
        string Name { get; }
        SectionDeliveryType DefaultDeliveryType { get; }
        IQuickMenu QuickMenu { get; }
        /// <summary>The price categories each product of the section is sold in.</summary>
        IReadOnlyDictionary<IProduct, IReadOnlyList<IPriceCategory>> ProductPriceCategories { get; }
        IQuickMenuItem FindQuickMenuItem(IProduct product);
        IReadOnlyList<IProduct> GetNomenclatureProducts(bool includeHidden);
        IReadOnlyList<ITable> Tables { get; }
    }

    public partial interface ITable
    {
        Guid Id { get; }
        string Name { get; }
        IRestaurantSection Section { get; }
    }

    public partial class TableSmallInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public EntityState State { get; set; }
        public IRestaurantSection Section { get; set; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public enum UserType { Employee, Client }

    public partial interface IUser
    {
        Guid Id { get; }
        string Name { get; }
        string DisplayName { get; }
        IReadOnlyList<IUserProfile> Profiles { get; }
    }

    public partial interface IUserProfile { IRestaurantSection Section { get; } }

    public partial interface ICredentials { }

    public partial class StaffMember
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public enum ReserveStatus { New, Opened, Prepared, Executed, Cancelled }
    public enum DeliveryStatus { New, Confirmed, Ready, Dispatched, Delivered, Cancelled }
    public enum DeliveryCancelCause { None }
    public enum DeliveryPaymentTimeOption { OnCreation, OnDelivery }
    public enum DeliveryBillPrintTimeOption { OnCreation, OnDispatch }

    public partial interface IReserve
    {
        Guid Id { get; }
        ReserveStatus Status { get; }
        Guid? IncomingOrderId { get; }
        DateTime? PreorderTime { get; }
        DateTime ChangeDate { get; }
        Security.IUser Creator { get; }
        IReserveContacts Contacts { get; }
        int GuestsCount { get; }
    }

    public partial interface IReserveContacts
    {
        string Name { get; }
        string Phone { get; }
    }

    public partial interface IClient
    {
        Guid Id { get; }
        string Name { get; }
        IReadOnlyList<IPhone> Phones { get; }
        IReadOnlyList<IEmail> Emails { get; }
        IReadOnlyList<IAddress> Addresses { get; }
    }

    public partial interface IPhone
    {
        Guid Id { get; }
        string PhoneNumber { get; }
    }

    public partial interface IEmail
    {
        Guid Id { get; }
        string Address { get; }
    }

    public partial interface IAddress
    {
        Guid Id { get; }
        IStreet Street { get; }
        string House { get; }
        string Building { get; }
        string Room { get; }
        string Comment { get; }
    }

    public partial interface IStreet
    {
        Guid Id { get; }
        string Name { get; }
        string District { get; }
        string City { get; }
        string Country { get; }
    }
}

namespace Resto.Front.Api.Data.Delivery
{
    public partial interface IDeliverySettings
    {
        Organization.DeliverySettingsServiceType ServiceType { get; }
        TimeSpan DefaultDeliveryDuration { get; }
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        Brd.DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; }
        Brd.DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; }
    }
}
