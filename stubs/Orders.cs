// Stand-in for the host's plug-in API, written only from the calls the plug-in makes (not the real product).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderType { Regular, ReserveOrder, DeliveryOrder }
    public enum OrderStatus { New, Bill, Closed, Deleted }
    public enum OrderItemStatus { New, Cooking, Cooked, Served }
    public enum OrderItemCourse { None, First, Second, Third, Fourth }
    public enum OrderItemType { Product, Compound, Cooking, Service }
    public enum ModifierType { Modifier, Set }
    public enum PaymentStatus { New, Processed, Cancelled }
    public enum WriteoffType { None, WriteOff }

    /// <summary>
    /// How an order was deleted. The plug-in both compares IOrder.DeletedWithWriteoff with
    /// DeletionType.NotDeleted and reads it as a bool, so the value converts to bool: true only
    /// for DeletedWithWriteoff.
    /// </summary>
    public readonly struct DeletionType : IEquatable<DeletionType>
    {
        private readonly int value;
        private DeletionType(int value) { this.value = value; }
        public static readonly DeletionType NotDeleted = new DeletionType(0);
        public static readonly DeletionType DeletedWithWriteoff = new DeletionType(1);
        public static readonly DeletionType DeletedWithoutWriteoff = new DeletionType(2);
        public static implicit operator bool(DeletionType type) => type.value == 1;
        public static bool operator ==(DeletionType a, DeletionType b) => a.value == b.value;
        public static bool operator !=(DeletionType a, DeletionType b) => a.value != b.value;
        public bool Equals(DeletionType other) => value == other.value;
        public override bool Equals(object obj) => obj is DeletionType other && Equals(other);
        public override int GetHashCode() => value;
        public override string ToString() => value == 0 ? nameof(NotDeleted) : value == 1 ? nameof(DeletedWithWriteoff) : nameof(DeletedWithoutWriteoff);
    }

    public partial interface IOrderType
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; set; }
        bool Deleted { get; }
        bool Canceled { get; }
        DeletionType DeletedWithWriteoff { get; }
        DateTime? DeletedWithoutWriteoffDate { get; }
        bool IsPreliminary { get; }
        DateTimeOffset OpenTime { get; }
        DateTimeOffset CloseTime { get; }
        DateTime? ReadyPayTime { get; }
        IPrechequeInfo PrechequeInfo { get; }
        IPrepayInfo PrepayInfo { get; }
        IUser Developer { get; }
        IUser Closer { get; }
        ICreationDevice CreationDevice { get; }
        ITableSession Session { get; }
        Guid? TableId { get; }
        IReserve Reserve { get; set; }
        decimal Sum { get; }
        decimal DiscountSum { get; }
        decimal ChangeSum { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IPayment> Payments { get; }
        IReadOnlyList<IOrderCommand> Commands();
    }

    public partial interface IDeliveryOrder : IOrder
    {
        new string Number { get; }
    }

    public partial interface IPrechequeInfo { DateTime? PrechequePrintDate { get; } }
    public partial interface IPrepayInfo { decimal Sum { get; } }
    public partial interface ICreationDevice { StaffMember Employee { get; } }
    public partial interface IOrderCommand { ICommandResult LastExecutionResult { get; } }
    public partial interface ICommandResult { string Message { get; } }

    public partial interface ITableSession
    {
        Guid Id { get; }
        IReadOnlyList<Organization.Sections.ITable> Tables { get; }
    }

    public partial interface IOrderRootItem
    {
        Guid Id { get; }
        OrderItemType ItemType { get; }
        IProduct Product { get; }
        decimal Amount { get; }
        int TrainingGroup { get; }
        OrderItemStatus WorkflowStatus { get; }
        IReadOnlyList<IOrderModifierItem> ModifiersItems { get; }
    }

    public partial interface IOrderModifierItem
    {
        ModifierType ModifierType { get; }
        IProduct Product { get; }
        decimal Amount { get; }
    }

    public partial interface IOrderProductItem : IOrderRootItem
    {
        string Name { get; }
        decimal RealSum { get; }
        Guid? GroupId { get; }
        decimal? Quantity { get; }
        decimal Weight { get; }
    }

    public partial interface IOrderCookingItem : IOrderRootItem
    {
        decimal Quantity { get; }
        decimal Weight { get; }
    }

    public partial interface IServiceRegisterItemParams
    {
        Guid Id { get; }
        string DisplayName { get; }
        IProductGroup ParentGroup { get; }
    }

    public partial interface IOrderServiceItem : IOrderRootItem
    {
        new IServiceRegisterItemParams Product { get; }
        decimal? Quantity { get; }
    }

    public partial interface IOrderCompoundItem : IOrderRootItem
    {
        IReadOnlyList<IOrderRootItem> RootItems { get; }
    }

    public partial interface IOrderCombo : IOrderRootItem
    {
        IReadOnlyList<IOrderComboGroup> Items { get; }
    }

    public partial interface IOrderComboGroup
    {
        IComboGroup Group { get; }
        IReadOnlyList<IComboGroupProduct> Items { get; }
        IProductCategory DefaultIncluded { get; }
    }

    public partial interface IComboGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IComboGroupProduct
    {
        IProductCategory ProductCategory { get; }
        IProduct Product { get; }
    }

    public partial interface IDiscountType
    {
        Guid Id { get; }
        string Name { get; }
        bool Fixed { get; }
        bool IsDeleted { get; }
        decimal? MinSum { get; }
        decimal Percent { get; }
        IReadOnlyList<IPriceCategory> PriceCategories { get; }
    }

    public partial interface IRemovalType
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public partial interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IPayment
    {
        Guid Id { get; }
        IPaymentType Type { get; }
        decimal Sum { get; }
        Orders.PaymentStatus Status { get; }
    }
}
