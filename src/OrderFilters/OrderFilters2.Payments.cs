namespace OrderFilters
{
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Brd;
    using Resto.Front.Api.Data.Orders;
    using SmartOrderPlugin;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using static OrderFilters.OrderItemEdits;
    using static OrderSyncCore.OrderDataExchange;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetPayments30(ClientRequest rqst) => OnOrder(rqst, (request, order) => Reply(PaymentList(order)));

        internal ClientResponse EditPayment31(ClientRequest rqst) => EditPayment(rqst, false);

        /// <summary>What is left to pay is paid with the request's type ("typ"), then the order is paid and closed.</summary>
        internal ClientResponse PayOrder32(ClientRequest rqst) => OnOrder(rqst, (request, order) =>
        {
            var ops = PluginContext.Operations;
            if (TempData.Read(order.Id.ToString()) != null) iikoCard.UpdateOrder(order);   // the reply GetOrder shows once paid
            var rest = order.Sum - order.DiscountSum - order.Payments.Where(p => !p.IsDonation).Sum(p => p.Sum);
            if (rest > 0)
            {
                var type = ops.GetPaymentTypes().FirstOrDefault(t => t.Id == request.TypeId);
                if (type == null) return Error(92);
                ops.AddOrderPayment(order, type, rest, false);
            }
            return Reply(new CloseOrderResponse { FiscalNumbers = ops.PayAndCloseOrder(order).ToList() });
        }, true);

        internal ClientResponse EditDonation46(ClientRequest rqst) => EditPayment(rqst, true);

        internal ClientResponse CancelBill56(ClientRequest rqst) => OnOrder(rqst, (request, order) => Done(() => PluginContext.Operations.CancelOrderBill(order)));

        /// <summary>
        /// Adds a payment (or donation) of the type "typ" and sum "dcm"; with the id of one of the order's payments it
        /// changes its sum (and type), or removes it when "dcm" is 0. Answers the order's payments.
        /// </summary>
        private static ClientResponse EditPayment(ClientRequest rqst, bool donation) => OnOrder(rqst, (request, order) =>
        {
            var ops = PluginContext.Operations;
            var payment = order.Payments.FirstOrDefault(p => p.Id == request.id);
            var type = ops.GetPaymentTypes().FirstOrDefault(t => t.Id == request.TypeId) ?? payment?.Type;
            if (type == null) return Error(92);
            if (payment == null) ops.AddOrderPayment(order, type, request.Price, donation);
            else if (request.Price == 0) ops.RemoveOrderPayment(order, payment);
            else ops.ChangeOrderPayment(order, payment, type, request.Price);
            return Reply(PaymentList(order));
        }, true);

        /// <summary>The host's payment types (without Guid), then the order's payments.</summary>
        private static List<PaymentElement> PaymentList(IOrder order) => PluginContext.Operations.GetPaymentTypes()
            .Select(t => new PaymentElement { Typeid = t.Id, Name = t.Name })
            .Concat(order.Payments.Select(p => new PaymentElement
            { Guid = p.Id, Typeid = p.Type.Id, Name = p.Type.Name, Sum = p.Sum, Status = p.Status, DonationId = p.IsDonation ? p.Id : Guid.Empty }))
            .ToList();

        /// <summary>The host's reserves the plug-in holds (new ones join Plugin.Banquets and move its revision), with the clients.</summary>
        internal ClientResponse GetBanquets33(ClientRequest rqst) => Answer(rqst, request =>
        {
            var held = Plugin.Banquets.Count;
            GetReserves(Plugin.Banquets);
            if (Plugin.Banquets.Count != held)
            {
                Plugin.BanquetsRevision++;
                Plugin.GetRevisions();
            }
            GetClients(Plugin.ClientElements.List);
            return Reply(new BanquetsPackage
            {
                banquets = Plugin.Banquets.Select(BanquetOf).ToList(),
                BanquetsRevision = Plugin.BanquetsRevision,
                clients = GetClientElements(Plugin.ClientElements.List, false)
            });
        });

        /// <summary>Creates (no guid) or changes a reserve from the BanquetElement sent, read with the dates as GetBanquets33 writes them.</summary>
        internal ClientResponse BanquetEdit34(ClientRequest rqst) => Answer(rqst, _ =>
        {
            var b = ReadJson<BanquetElement>(rqst.request);
            var ops = PluginContext.Operations;
            var reserve = ops.GetReserves().FirstOrDefault(r => r.Id == b.guid);
            if (reserve == null && b.guid != Guid.Empty) return Error(65);
            var tables = TablesOf(b.tables);
            if (tables == null) return Error(137);
            reserve = ops.SaveReserve(reserve, FindClient(b.client?.Id ?? b.clientid, ops.GetClients()), tables,
                b.estimatedstarttime == default ? (DateTime?)null : b.estimatedstarttime, b.duration, b.guestscount, b.guestscomingtime, b.shouldremind, b.comment);
            return Reply(BanquetOf(reserve));
        });

        /// <summary>JSON with the dates as the plug-in writes them (Order.JsonSettings).</summary>
        internal static T ReadJson<T>(string json) => (T)new DataContractJsonSerializer(typeof(T), Order.JsonSettings).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));

        internal ClientResponse StartBanquet35(ClientRequest rqst) => ReserveAnswer(rqst, r =>
        {
            PluginContext.Operations.StartBanquet(r);
            return Reply(BanquetOf(r));
        });

        internal ClientResponse CancelReserve36(ClientRequest rqst) => ReserveAnswer(rqst, r =>
        {
            PluginContext.Operations.CancelReserve(r);
            return Reply(BanquetOf(r));
        });

        internal ClientResponse PrintBanquet37(ClientRequest rqst) => ReserveAnswer(rqst, r => PrintReserve(r, "Banquet", true));
        internal ClientResponse PrintTableReservedCheque38(ClientRequest rqst) => ReserveAnswer(rqst, r => PrintReserve(r, "Table reserved", false));

        /// <summary>Answers for the reserve the request names ("bnq"); one the host does not have is error 65.</summary>
        private static ClientResponse ReserveAnswer(ClientRequest rqst, Func<IReserve, ClientResponse> answer) => Answer(rqst, request =>
            PluginContext.Operations.GetReserves().FirstOrDefault(r => r.Id == request.BanquetId) is IReserve reserve ? answer(reserve) : Error(65));

        private static IOrder BanquetOrder(IReserve r) => r.IncomingOrderId == null ? null : PluginContext.Operations.GetOrdersByIdOrNumber(r.IncomingOrderId.Value);

        private static BanquetElement BanquetOf(IReserve r) => new BanquetElement
        {
            guid = r.Id,
            orderid = r.IncomingOrderId ?? Guid.Empty,
            resultsum = BanquetOrder(r)?.Sum ?? 0,
            sectname = r.Tables.FirstOrDefault()?.Section?.Name,
            tables = r.Tables.Select(t => t.Id).ToList(),
            clientid = r.Client?.Id ?? Guid.Empty,
            client = GetClientElement(r.Client),
            estimatedstarttime = r.PreorderTime ?? default,
            duration = r.Duration,
            guestscomingtime = r.GuestsComingTime,
            guestscount = r.GuestsCount,
            shouldremind = r.ShouldRemind,
            status = r.Status,
            comment = r.Comment
        };

        /// <summary>The slip on the host's receipt printer: tables, time, client; the banquet's adds guests, comment and its order.</summary>
        private static ClientResponse PrintReserve(IReserve r, string title, bool banquet)
        {
            var lines = new List<string> { title, JoinTableNames(r.Tables).Trim(), r.PreorderTime?.ToString("g"), r.Client?.Name };
            var order = BanquetOrder(r);
            if (banquet)
                lines.AddRange(new[] { "Guests: " + r.GuestsCount, r.Comment }
                    .Concat(order?.Items.Select(ItemLine).Append("Sum: " + order.Sum) ?? new string[0]));
            PluginContext.Operations.GetReceiptPrinter().Print(string.Join("\n", lines.Where(l => !string.IsNullOrEmpty(l))));
            return new ClientResponse();
        }

        /// <summary>The deliveries DeliverySystem holds, with its revision and the host's delivery settings, and the clients.</summary>
        internal ClientResponse GetDeliveries71(ClientRequest rqst) => Answer(rqst, request =>
        {
            var system = DeliverySystem.Instance;
            GetClients(Plugin.ClientElements.List);
            return Reply(new DeliveryPackage
            {
                deliveries = system.Deliveries.Select(DeliveryOf).ToList(),
                DeliveryRevision = system.Revision,
                clients = GetClientElements(Plugin.ClientElements.List, true),
                Settings = system.Settings
            });
        });

        /// <summary>Creates (no Id) or changes a delivery from the DeliveryOrder sent: a host client and one of its addresses.</summary>
        internal ClientResponse DeliveryEdit72(ClientRequest rqst) => Answer(rqst, _ =>
        {
            var d = DeliveryOrder.FromJSON(rqst.request);
            var ops = PluginContext.Operations;
            var delivery = ActiveDelivery(d.Id);
            if (delivery == null && d.Id != Guid.Empty) return OrderNotFound(d.Id, 0);
            var client = FindClient(d.Client?.Id ?? Guid.Empty, ops.GetClients());
            delivery = ops.SaveDeliveryOrder(delivery, client, client?.Addresses.FirstOrDefault(a => a.Id == d.Address?.Id), d.Comment, d.ExpectedDeliverTime);
            Plugin.GetExtDelivery();
            return Reply(DeliveryOf(delivery));
        });

        internal ClientResponse DeliveryConfirm73(ClientRequest rqst) => MoveDelivery(rqst, DeliveryStatus.Confirmed);
        internal ClientResponse DeliveryReady74(ClientRequest rqst) => MoveDelivery(rqst, DeliveryStatus.Ready);
        internal ClientResponse DeliveryDispatch75(ClientRequest rqst) => MoveDelivery(rqst, DeliveryStatus.Dispatched);
        internal ClientResponse DeliveryDelivered76(ClientRequest rqst) => MoveDelivery(rqst, DeliveryStatus.Delivered);

        /// <summary>Moves the status of the active delivery "ord" in the host; DeliverySystem reads the deliveries again.</summary>
        private static ClientResponse MoveDelivery(ClientRequest rqst, DeliveryStatus status) => Answer(rqst, request =>
        {
            var delivery = ActiveDelivery(request.OrderId);
            if (delivery == null) return OrderNotFound(request.OrderId, 0);
            PluginContext.Operations.SetDeliveryStatus(delivery, status);
            Plugin.GetExtDelivery();
            return Reply(DeliveryOf(delivery));
        });

        private static IDeliveryOrder ActiveDelivery(Guid id) => PluginContext.Operations.GetActiveDeliveryOrders().FirstOrDefault(d => d.Id == id);

        /// <summary>The plug-in's Order of the delivery, turned into a DeliveryOrder as Threads does, with its delivery part.</summary>
        private static DeliveryOrder DeliveryOf(IDeliveryOrder d)
        {
            var o = DeliveryOrder.FromJSON(new Order(d).ToJSON());
            o.IsDelivery = true;
            o.ResultSum = d.Sum;
            o.DeliveryStatus = d.DeliveryStatus;
            o.Client = GetClientElement(d.Client);
            o.ClientName = d.Client?.Name;
            o.Phone = d.Client?.Phones.FirstOrDefault()?.PhoneNumber;
            o.Address = GetAddress(d.Address);
            o.Comment = d.Comment;
            o.ExpectedDeliverTime = d.ExpectedDeliverTime;
            return o;
        }
    }
}
