// The in-memory host stand-in: payment types, payments and the cash register, reserves and banquets, deliveries, the receipt printer.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;

namespace HostStub
{
    public sealed partial class HostData
    {
        public List<PaymentType> PaymentTypes { get; } = new List<PaymentType>();
        public CashRegister CashRegister { get; } = new CashRegister();
        public ReceiptPrinter ReceiptPrinter { get; } = new ReceiptPrinter();
    }

    /// <summary>The fiscal register: keeps each cheque it was asked for ("order type sum"); a cheque's number is its place in the list.</summary>
    public sealed partial class CashRegister
    {
        public List<string> Cheques { get; } = new List<string>();
        public int PrintCheque(IOrder order, IPayment payment) { lock (Cheques) { Cheques.Add(order.Number + " " + payment.Type.Name + " " + payment.Sum); return Cheques.Count; } }
    }

    /// <summary>Keeps each document it printed.</summary>
    public sealed partial class ReceiptPrinter
    {
        public List<string> Printed { get; } = new List<string>();
        /// <summary>
        /// Only appends the text to Printed, so nothing reaches a printing device as it would with
        /// a real receipt printer.
        /// </summary>
        public void Print(string document) { lock (Printed) Printed.Add(document); }
    }

    public partial class Payment { public bool IsDonation { get; set; } }

    public partial class Reserve
    {
        public List<ITable> Tables { get; set; } = new List<ITable>();
        IReadOnlyList<ITable> IReserve.Tables => Tables;
        public TimeSpan Duration { get; set; }
        public DateTime? GuestsComingTime { get; set; }
        public bool ShouldRemind { get; set; }
        public string Comment { get; set; }
    }

    public partial class DeliveryOrder
    {
        public IClient Client { get; set; }
        public IAddress Address { get; set; }
        public string Comment { get; set; }
        public DateTime ExpectedDeliverTime { get; set; }
    }

    public sealed partial class Operations
    {
        public IReadOnlyList<IPaymentType> GetPaymentTypes() => data.PaymentTypes.ToList();

        public IPayment AddOrderPayment(IOrder order, IPaymentType type, decimal sum, bool isDonation)
        {
            var payment = new Payment { Type = type, Sum = sum, IsDonation = isDonation };
            lock (data) ((Order)order).Payments = order.Payments.Append(payment).ToList();
            Commit((Order)order, "AddPayment");
            return payment;
        }

        public void ChangeOrderPayment(IOrder order, IPayment payment, IPaymentType type, decimal sum)
        {
            ((Payment)payment).Type = type;
            ((Payment)payment).Sum = sum;
            Commit((Order)order, "ChangePayment");
        }

        public void RemoveOrderPayment(IOrder order, IPayment payment)
        {
            lock (data) ((Order)order).Payments = order.Payments.Where(p => p != payment).ToList();
            Commit((Order)order, "RemovePayment");
        }

        public IReadOnlyList<int> PayAndCloseOrder(IOrder order)
        {
            var o = (Order)order;
            var numbers = o.Payments.Cast<Payment>().Where(p => p.Status == PaymentStatus.New).ToList()
                .Select(p => { p.Status = PaymentStatus.Processed; return data.CashRegister.PrintCheque(o, p); }).ToList();
            o.Status = OrderStatus.Closed;
            o.CloseTime = DateTimeOffset.Now;
            o.Closer = GetDefaultOperator();
            Commit(o, "PayOrder");
            return numbers;
        }

        public void CancelOrderBill(IOrder order)
        {
            var o = (Order)order;
            if (o.Status != OrderStatus.Bill) throw new InvalidOperationException("Order " + o.Number + " has no bill");
            o.Status = OrderStatus.New;
            o.PrechequeInfo = new PrechequeInfo();
            Commit(o, "CancelBill");
        }

        public IReserve SaveReserve(IReserve reserve, IClient client, IReadOnlyList<ITable> tables, DateTime? estimatedStartTime, TimeSpan duration,
            int guestsCount, DateTime? guestsComingTime, bool shouldRemind, string comment)
        {
            var r = (Reserve)reserve ?? new Reserve { Creator = GetDefaultOperator() };
            r.Client = client;
            r.Contacts = new ReserveContacts { Name = client?.Name, Phone = client?.Phones.FirstOrDefault()?.PhoneNumber };
            r.Tables = tables.ToList();
            r.PreorderTime = estimatedStartTime;
            r.Duration = duration;
            r.GuestsCount = guestsCount;
            r.GuestsComingTime = guestsComingTime;
            r.ShouldRemind = shouldRemind;
            r.Comment = comment;
            return ReserveChanged(r);
        }

        public IOrder StartBanquet(IReserve reserve)
        {
            var r = (Reserve)reserve;
            r.Status = ReserveStatus.Opened;
            if (r.IncomingOrderId != null && GetOrdersByIdOrNumber(r.IncomingOrderId.Value) is IOrder order)
            {
                ReserveChanged(r);
                return order;
            }
            var o = (Order)CreateOrder(OrderType.ReserveOrder);
            o.Table = r.Tables.FirstOrDefault();
            o.TableId = o.Table?.Id;
            o.Section = o.Table?.Section;
            o.GuestsCount = r.GuestsCount;
            (r.IncomingOrderId, r.ChangeDate) = (o.Id, DateTime.Now);
            SetBanquet(o, r);   // notifies the reserve
            return o;
        }

        public void CancelReserve(IReserve reserve)
        {
            ((Reserve)reserve).Status = ReserveStatus.Cancelled;
            ReserveChanged((Reserve)reserve);
        }

        /// <summary>Keeps the reserve (dated now) and notifies it.</summary>
        private Reserve ReserveChanged(Reserve r)
        {
            r.ChangeDate = DateTime.Now;
            lock (data) if (!data.Reserves.Contains(r)) data.Reserves.Add(r);
            Notices.Raise(Notices.ReserveChangedSubject, r);
            return r;
        }

        public IReceiptPrinter GetReceiptPrinter() => data.ReceiptPrinter;

        public IDeliveryOrder SaveDeliveryOrder(IDeliveryOrder order, IClient client, IAddress address, string comment, DateTime expectedDeliverTime)
        {
            DeliveryOrder d;
            lock (data) d = (DeliveryOrder)order ?? new DeliveryOrder
            { Type = OrderType.DeliveryOrder, Number = NextOrderNumber(), Developer = GetDefaultOperator() };
            d.Client = client;
            d.Address = address;
            d.Comment = comment;
            d.ExpectedDeliverTime = expectedDeliverTime;
            SaveOrder(d);
            return d;
        }

        public void SetDeliveryStatus(IDeliveryOrder order, DeliveryStatus status)
        {
            ((DeliveryOrder)order).DeliveryStatus = status;
            Commit((DeliveryOrder)order, "DeliveryStatus " + status);
        }
    }
}
