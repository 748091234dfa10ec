namespace OrderFilters
{
    using Resto.Front.Api.Data.Orders;
    using SmartOrderPlugin;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using static Resto.Front.Api.PluginContext;
    using Timer = System.Timers.Timer;

    internal partial class OrderFilters2
    {
        private static readonly object transactionLock = new object();

        /// <summary>
        /// Runs a change on the request's order; the change answers an error code, 0 when done.
        /// </summary>
        private static ClientResponse OrderChange(ClientRequest rqst, Func<IOrder, RequestJSON, int> change) => Answer(rqst, request =>
        {
            var code = change(Operations.GetOrderById(request.OrderId), request);
            return code == 0 ? new ClientResponse() : Error(code);
        });

        /// <summary>
        /// The order's items named in gds, or all of them when none is named.
        /// </summary>
        private static List<IOrderRootItem> ChosenItems(IOrder order, RequestJSON request) =>
            order.Items.Where(i => request.GroupIds == null || request.GroupIds.Contains(i.Id)).ToList();

        internal ClientResponse PrintOrderItemProduct04(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.PrintOrderItems(order, ChosenItems(order, request));
            return 0;
        });

        /// <summary>
        /// Saves the order held by ProlongTransaction06 and ends its transaction.
        /// </summary>
        internal ClientResponse ConfirmTransaction05(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            lock (transactionLock)
            {
                var n = TransactionSlotOf(order.Id);
                if (n == 0)
                    return 51;
                TransactionSlot(n).timer.Dispose();
                Operations.SaveOrder(TransactionSlot(n).order);
                SetTransactionSlot(n, null, null);
                Plugin.TimedTransactions.RemoveAll(t => t.id == order.Id);
            }
            return 0;
        });

        /// <summary>
        /// Holds the order for Transaction.interval more: in its slot, or in a free slot (1-5) whose timer then
        /// ends the transaction with TransactionTimerTimer. Plugin.TimedTransactions keeps its deadline.
        /// </summary>
        internal ClientResponse ProlongTransaction06(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            lock (transactionLock)
            {
                var n = TransactionSlotOf(order.Id);
                if (n != 0)
                {
                    TransactionSlot(n).timer.Stop();
                    TransactionSlot(n).timer.Start();
                }
                else if ((n = TransactionSlotOf(null)) == 0)
                    return 51;
                else
                    OpenTransaction(n, order);
                Plugin.TimedTransactions.RemoveAll(t => t.id == order.Id);
                Plugin.TimedTransactions.Add(new TimedTransaction
                { id = order.Id, request = rqst, timeOut = DateTime.Now.AddMilliseconds(Transaction.interval), execOnTimeOut = false });
            }
            return 0;
        });

        private static void OpenTransaction(int n, IOrder order)
        {
            if (order.TableId == null)
                Transaction.order75 = order.Id.ToString();
            var timer = new Timer(Transaction.interval) { AutoReset = false };
            timer.Elapsed += (s, e) =>
            {
                lock (transactionLock)
                {
                    if (TransactionSlot(n).timer != timer)
                        return;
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
        internal ClientResponse EditDiscount17(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            var type = Operations.GetDiscountTypes().First(t => t.Id == request.id);
            if (request.IsEnabled)
                Operations.AddOrderDiscount(order, type, type.Fixed || request.Price == 0 ? (decimal?)null : request.Price);
            else
                Operations.DeleteOrderDiscount(order, type);
            return 0;
        });

        internal ClientResponse DeleteOrder19(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.DeleteOrder(order, Operations.GetRemovalTypes().First(t => t.Id == request.id).Name);
            return 0;
        });

        /// <summary>
        /// Serves the chosen items; all of them must be cooked.
        /// </summary>
        internal ClientResponse ChangeProdStatus28(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            var items = ChosenItems(order, request);
            if (items.Any(i => i.WorkflowStatus != OrderItemStatus.Cooked))
                return 184;
            Operations.ServeOrderItems(order, items);
            return 0;
        });

        internal ClientResponse StartCooking29(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.SendOrderItemsToKitchen(order, ChosenItems(order, request));
            return 0;
        });

        internal ClientResponse SetOrderTypes39(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.SetOrderType(order, Plugin.OrderTypes.First(t => t.Id == request.TypeId));
            return 0;
        });

        /// <summary>
        /// Moves the order to the tables gds, the first being its main table.
        /// </summary>
        internal ClientResponse ChangeOrderTables54(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            var all = Operations.GetRestaurantSections().SelectMany(s => s.Tables).ToList();
            var tables = (request.GroupIds ?? new List<Guid>()).Select(id => all.FirstOrDefault(t => t.Id == id)).ToList();
            if (tables.Count == 0 || tables.Contains(null))
                return 137;
            Operations.ChangeOrderTables(order, tables);
            return 0;
        });

        /// <summary>
        /// Moves the orders gds into the order ord.
        /// </summary>
        internal ClientResponse CombineOrders55(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.CombineOrders(order, request.GroupIds.Select(Operations.GetOrderById).ToList());
            return 0;
        });

        internal ClientResponse ChangeOrderWaiter64(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            var waiter = Operations.GetUsers().FirstOrDefault(u => u.Id == request.id);
            if (waiter == null)
                return 136;
            Operations.ChangeOrderWaiter(order, waiter);
            return 0;
        });

        /// <summary>
        /// The order's number, its sum after discounts and one line per item, for the client's custom script.
        /// </summary>
        internal ClientResponse GetOrderSummary(ClientRequest rqst) => Answer(rqst, request =>
        {
            var order = Operations.GetOrderById(request.OrderId);
            return new ClientResponse
            {
                num = order.Number,
                sum = order.Sum - order.DiscountSum,
                Text = string.Join("\n", order.Items.Select(i => i.Product?.Name + " x" + i.Amount.ToString(CultureInfo.InvariantCulture)))
            };
        });

        internal ClientResponse SetPriceCategory79(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.SetOrderPriceCategory(order, Operations.GetPriceCategories().First(c => c.Id == request.id));
            return 0;
        });

        internal ClientResponse UnlockOrder80(ClientRequest rqst) => Answer(rqst, request =>
        {
            Plugin.UnlockOrder(request.OrderId);
            return new ClientResponse();
        });

        /// <summary>
        /// Starts (bl) or stops the time-billed service item id.
        /// </summary>
        internal ClientResponse StartStopService82(ClientRequest rqst) => OrderChange(rqst, (order, request) =>
        {
            Operations.StartStopOrderService(order, order.Items.OfType<IOrderServiceItem>().First(i => i.Id == request.id), request.IsEnabled);
            return 0;
        });
    }
}
