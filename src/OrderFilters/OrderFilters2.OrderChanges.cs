namespace OrderFilters
{
    using Resto.Front.Api.Data.Orders;
    using Resto.Front.Api.Data.Organization.Sections;
    using SmartOrderPlugin;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using static OrderFilters.OrderItemEdits;
    using static Resto.Front.Api.PluginContext;
    using Timer = System.Timers.Timer;

    internal partial class OrderFilters2
    {
        /// <summary>
        /// Guards the transaction slots and Plugin.TimedTransactions (Plugin's TransactionTimerElapsed takes it too).
        /// </summary>
        internal static readonly object transactionLock = new object();

        internal ClientResponse PrintOrderItemProduct04(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.PrintOrderItems(order, Items(order, request, true))));

        /// <summary>
        /// Saves the order held by ProlongTransaction06 and ends its transaction.
        /// </summary>
        internal ClientResponse ConfirmTransaction05(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
        {
            lock (transactionLock)
            {
                var n = TransactionSlotOf(order.Id);
                return n == 0 ? Error(51) : Done(() =>
                {
                    TransactionSlot(n).timer.Dispose();
                    Operations.SaveOrder(TransactionSlot(n).order);
                    SetTransactionSlot(n, null, null);
                    Plugin.TimedTransactions.RemoveAll(t => t.id == order.Id);
                });
            }
        });

        /// <summary>
        /// Holds the order for Transaction.interval more: in its slot, or in a free slot (1-5), with a new timer that then
        /// ends the transaction with TransactionTimerTimer (a fired old one finds itself replaced). Plugin.TimedTransactions keeps its deadline.
        /// </summary>
        internal ClientResponse ProlongTransaction06(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
        {
            lock (transactionLock)
            {
                var n = TransactionSlotOf(order.Id);
                return n == 0 && (n = TransactionSlotOf(null)) == 0 ? Error(51) : Done(() =>
                {
                    TransactionSlot(n).timer?.Dispose();
                    OpenTransaction(n, order);
                    Plugin.TimedTransactions.RemoveAll(t => t.id == order.Id);
                    Plugin.TimedTransactions.Add(new TimedTransaction
                    { id = order.Id, request = rqst, timeOut = DateTime.Now.AddMilliseconds(Transaction.interval), execOnTimeOut = false });
                });
            }
        });

        private static void OpenTransaction(int n, IOrder order)
        {
            var timer = new Timer(Transaction.interval) { AutoReset = false };
            timer.Elapsed += (s, e) =>
            {
                lock (transactionLock)
                {
                    if (TransactionSlot(n).timer != timer)
                        return;
                    Transaction.orderId = order.Id.ToString();   // the order TransactionTimerTimer deletes when it has no table
                    TransactionTimerTimer(n, e);
                    SetTransactionSlot(n, null, null);
                    Plugin.TimedTransactions.RemoveAll(t => t.id == order.Id);
                }
            };
            SetTransactionSlot(n, order, timer);
            timer.Start();
        }

        private static (IOrder order, Timer timer) TransactionSlot(int n) =>
            n == 1 ? (order_transac1, trtimer1) : n == 2 ? (order_transac2, trtimer2) : n == 3 ? (order_transac3, trtimer3)
            : n == 4 ? (order_transac4, trtimer4) : (order_transac5, trtimer5);

        /// <summary>
        /// The slot holding the order, a free slot for null; 0 when there is none.
        /// </summary>
        private static int TransactionSlotOf(Guid? orderId) =>
            Enumerable.Range(1, 5).FirstOrDefault(n => TransactionSlot(n).order?.Id == orderId);

        private static void SetTransactionSlot(int n, IOrder order, Timer timer)
        {
            switch (n)
            {
                case 1: (order_transac1, trtimer1) = (order, timer); break;
                case 2: (order_transac2, trtimer2) = (order, timer); break;
                case 3: (order_transac3, trtimer3) = (order, timer); break;
                case 4: (order_transac4, trtimer4) = (order, timer); break;
                default: (order_transac5, trtimer5) = (order, timer); break;
            }
        }

        /// <summary>
        /// Adds (bl) or removes the discount type id; a type that is not fixed takes the flexible sum dcm.
        /// </summary>
        internal ClientResponse EditDiscount17(ClientRequest rqst) => OnOrder(rqst, (request, order) => Done(() =>
        {
            var type = Operations.GetDiscountTypes().First(t => t.Id == request.id);
            if (request.IsEnabled)
                Operations.AddOrderDiscount(order, type, type.Fixed || request.Price == 0 ? (decimal?)null : request.Price);
            else
                Operations.DeleteOrderDiscount(order, type);
        }));

        internal ClientResponse DeleteOrder19(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.DeleteOrder(order, Operations.GetRemovalTypes().First(t => t.Id == request.id).Name)));

        /// <summary>
        /// Serves the chosen items; all of them must be cooked.
        /// </summary>
        internal ClientResponse ChangeProdStatus28(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
        {
            var items = Items(order, request, true);
            return items.Any(i => i.WorkflowStatus != OrderItemStatus.Cooked) ? Error(184) : Done(() => Operations.ServeOrderItems(order, items));
        });

        internal ClientResponse StartCooking29(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.SendOrderItemsToKitchen(order, Items(order, request, true))));

        internal ClientResponse SetOrderTypes39(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.SetOrderType(order, Operations.GetOrderTypes().First(t => t.Id == request.TypeId))));

        /// <summary>
        /// Moves the order to the tables gds, the first being its main table.
        /// </summary>
        internal ClientResponse ChangeOrderTables54(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            TablesOf(request.GroupIds) is List<ITable> tables && tables.Count > 0 ? Done(() => Operations.ChangeOrderTables(order, tables)) : Error(137));

        /// <summary>
        /// The host's tables of the ids; null when one is unknown (error 137).
        /// </summary>
        private static List<ITable> TablesOf(IEnumerable<Guid> ids)
        {
            var all = Operations.GetRestaurantSections().SelectMany(s => s.Tables).ToList();
            var tables = (ids ?? new Guid[0]).Select(id => all.FirstOrDefault(t => t.Id == id)).ToList();
            return tables.Contains(null) ? null : tables;
        }

        /// <summary>
        /// Moves the orders gds into the order ord.
        /// </summary>
        internal ClientResponse CombineOrders55(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            WithOrders(request.GroupIds, others => Done(() => Operations.CombineOrders(order, others))));

        internal ClientResponse ChangeOrderWaiter64(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
        {
            var waiter = Operations.GetUsers().FirstOrDefault(u => u.Id == request.id);
            return waiter == null ? Error(136) : Done(() => Operations.ChangeOrderWaiter(order, waiter));
        });

        /// <summary>
        /// The order's number, its sum after discounts and one line per item not removed, for the client's custom script.
        /// </summary>
        internal ClientResponse GetOrderSummary(ClientRequest rqst) => OnOrder(rqst, (request, order) => new ClientResponse
        {
            num = order.Number,
            sum = order.Sum - order.DiscountSum,
            Text = string.Join("\n", order.Items.Where(i => !i.Deleted).Select(ItemLine))
        });

        /// <summary>
        /// An item as slips show it: "Name xAmount".
        /// </summary>
        private static string ItemLine(IOrderRootItem i) => i.Product?.Name + " x" + i.Amount.ToString(CultureInfo.InvariantCulture);

        internal ClientResponse SetPriceCategory79(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.SetOrderPriceCategory(order, Operations.GetPriceCategories().First(c => c.Id == request.id))));

        internal ClientResponse UnlockOrder80(ClientRequest rqst) => Answer(rqst, request => Done(() => Plugin.UnlockOrder(request.OrderId)));

        /// <summary>
        /// Starts (bl) or stops the time-billed service item id.
        /// </summary>
        internal ClientResponse StartStopService82(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
            Done(() => Operations.StartStopOrderService(order, order.Items.OfType<IOrderServiceItem>().First(i => i.Id == request.id), request.IsEnabled)));
    }
}
