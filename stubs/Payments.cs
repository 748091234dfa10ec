// Stand-in for the host's plug-in API: payments, reserves, deliveries and the receipt printer (written only from the calls the plug-in makes).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;

namespace Resto.Front.Api
{
    public partial interface IReceiptPrinter { void Print(string document); }

    public partial interface IOperationService
    {
        IReadOnlyList<IPaymentType> GetPaymentTypes();
        IPayment AddOrderPayment(IOrder order, IPaymentType type, decimal sum, bool isDonation);
        void ChangeOrderPayment(IOrder order, IPayment payment, IPaymentType type, decimal sum);
        void RemoveOrderPayment(IOrder order, IPayment payment);
        /// <summary>Processes the order's new payments on the cash register and closes the order: the register's fiscal numbers.</summary>
        IReadOnlyList<int> PayAndCloseOrder(IOrder order);
        /// <summary>Undoes the printed bill: the order can be changed again.</summary>
        void CancelOrderBill(IOrder order);
        /// <summary>Creates (reserve null) or changes a reserve; its estimated start is its PreorderTime.</summary>
        IReserve SaveReserve(IReserve reserve, IClient client, IReadOnlyList<ITable> tables, DateTime? estimatedStartTime, TimeSpan duration,
            int guestsCount, DateTime? guestsComingTime, bool shouldRemind, string comment);
        /// <summary>Opens the banquet; its order is created when it has none.</summary>
        IOrder StartBanquet(IReserve reserve);
        void CancelReserve(IReserve reserve);
        IReceiptPrinter GetReceiptPrinter();
        /// <summary>Creates (order null) or changes a delivery order.</summary>
        IDeliveryOrder SaveDeliveryOrder(IDeliveryOrder order, IClient client, IAddress address, string comment, DateTime expectedDeliverTime);
        void SetDeliveryStatus(IDeliveryOrder order, DeliveryStatus status);
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public partial interface IPayment { bool IsDonation { get; } }
}

namespace Resto.Front.Api.Data.Orders
{
    public partial interface IDeliveryOrder
    {
        Brd.DeliveryStatus DeliveryStatus { get; }
        Brd.IClient Client { get; }
        Brd.IAddress Address { get; }
        string Comment { get; }
        DateTime ExpectedDeliverTime { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public partial interface IReserve
    {
        IClient Client { get; }
        IReadOnlyList<Organization.Sections.ITable> Tables { get; }
        TimeSpan Duration { get; }
        DateTime? GuestsComingTime { get; }
        bool ShouldRemind { get; }
        string Comment { get; }
    }
}
