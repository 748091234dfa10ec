// The in-memory host stand-in: order-level changes, the kitchen, service prints and time-billed services.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;

namespace HostStub
{
    public partial class Order
    {
        /// <summary>Each discount with the sum it was added with, null for its percent of the order's sum.
        /// Replaced, never changed in place, so the copies CancelOrderChanges keeps stay as they were.</summary>
        public IReadOnlyDictionary<IDiscountType, decimal?> AddedDiscounts { get; set; } = new Dictionary<IDiscountType, decimal?>();
        public IReadOnlyDictionary<IDiscountType, decimal> OrderDiscounts => AddedDiscounts.ToDictionary(d => d.Key, d => d.Value ?? Math.Round(Sum * d.Key.Percent / 100, 2));
        public IOrderType OrderTypeInfo { get; set; }
        public IPriceCategory OrderPriceCategory { get; set; }
        public IUser OrderWaiter { get; set; }
    }

    public partial class OrderServiceItem
    {
        public DateTime? ServiceStart { get; set; }
        public DateTime? ServiceStop { get; set; }
    }

    public sealed partial class Operations
    {
        private void EditOrderDiscounts(IOrder order, Func<Dictionary<IDiscountType, decimal?>, Dictionary<IDiscountType, decimal?>> change)
        {
            var o = Editable(order);
            o.AddedDiscounts = change(o.AddedDiscounts.ToDictionary(d => d.Key, d => d.Value));
            o.DiscountSum = o.OrderDiscounts.Values.Sum();
            Commit(o, "EditDiscount");
        }

        public void AddOrderDiscount(IOrder order, IDiscountType type, decimal? flexibleSum) =>
            EditOrderDiscounts(order, d => { d[type] = flexibleSum; return d; });

        public void DeleteOrderDiscount(IOrder order, IDiscountType type) => EditOrderDiscounts(order, d => { d.Remove(type); return d; });

        public void SetOrderType(IOrder order, IOrderType type) { Editable(order).OrderTypeInfo = type; Commit(Editable(order), "SetOrderType"); }

        public void SetOrderPriceCategory(IOrder order, IPriceCategory category) { Editable(order).OrderPriceCategory = category; Commit(Editable(order), "SetPriceCategory"); }

        public void ChangeOrderWaiter(IOrder order, IUser waiter) { Editable(order).OrderWaiter = waiter; Commit(Editable(order), "ChangeWaiter"); }

        public void ChangeOrderTables(IOrder order, IReadOnlyList<ITable> tables)
        {
            var o = Editable(order);
            var session = new TableSession();
            session.Tables.AddRange(tables.Cast<Table>());
            (o.Session, o.Table, o.TableId, o.Section) = (session, tables[0], tables[0].Id, tables[0].Section);
            Commit(o, "ChangeTables");
        }

        public void CombineOrders(IOrder target, IReadOnlyList<IOrder> others)
        {
            var o = Editable(target);
            foreach (var other in others.Select(Editable))
            {
                o.Items = o.Items.Concat(other.Items).ToList();
                o.Guests = o.Guests.Concat(other.Guests).ToList();
                (other.Items, other.Guests, other.Sum) = (new List<IOrderRootItem>(), new List<IOrderGuest>(), 0);
                DeleteOrder(other, "CombineOrders");
            }
            Save(o, "CombineOrders");
        }

        private void SetOrderItemsStatus(IOrder order, IReadOnlyList<IOrderRootItem> items, OrderItemStatus from, OrderItemStatus to, string command)
        {
            foreach (var item in items.OfType<OrderItem>().Where(i => i.WorkflowStatus == from)) item.WorkflowStatus = to;
            Commit(Editable(order), command);
        }

        public void SendOrderItemsToKitchen(IOrder order, IReadOnlyList<IOrderRootItem> items) => SetOrderItemsStatus(order, items, OrderItemStatus.New, OrderItemStatus.Cooking, "StartCooking");

        public void ServeOrderItems(IOrder order, IReadOnlyList<IOrderRootItem> items) => SetOrderItemsStatus(order, items, OrderItemStatus.Cooked, OrderItemStatus.Served, "Serve");

        public void PrintOrderItems(IOrder order, IReadOnlyList<IOrderRootItem> items)
        {
            data.ReceiptPrinter.Print(string.Join("\n", new[] { "Order " + order.Number }.Concat(items.Select(i => i.Product?.Name + " x" + i.Amount))));
        }

        public void StartStopOrderService(IOrder order, IOrderServiceItem item, bool start)
        {
            var service = (OrderServiceItem)item;
            if (start) (service.ServiceStart, service.ServiceStop) = (DateTime.Now, null);
            else service.ServiceStop = DateTime.Now;
            Commit(Editable(order), start ? "StartService" : "StopService");
        }
    }
}
