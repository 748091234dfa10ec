/*
 * Tests payments, bill cancelling, banquets and deliveries by sending commands through Tcp.Ask and
 * then checking the HostStub data the plug-in changed. Every test first calls Start, which resets
 * the host and fills in the two payment types, the hall, table 5 and order 7 that the later steps
 * refer to. The tests compare the listener's error codes, JSON answers and host objects with the
 * expected values. Because Start rebuilds the shared static host each time, a test depends only on
 * its own setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OrderFilters;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Delivery;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using SmartOrderPlugin;
using Xunit;
using H = HostStub;
using Host = HostStub.Host;

// Payments, banquets and deliveries as a waiter's device asks for them over the listener.
public class PaymentsTests
{
    /// <summary>
    /// Start assigns these fields on each run, so they always refer to the current host's Cash and
    /// Card types and its table 5.
    /// </summary>
    static H.PaymentType cash, card;
    static H.Table table;

    /// <summary>
    /// Resets the host, then adds the Cash and Card types, a section named Hall holding table 5,
    /// and order number 7 with the given sum and status.
    /// </summary>
    static H.Order Start(decimal sum, OrderStatus status = OrderStatus.New)
    {
        Host.Reset();
        Host.Data.PaymentTypes.AddRange(new[] { cash = new H.PaymentType { Name = "Cash" }, card = new H.PaymentType { Name = "Card" } });
        var hall = new H.Section { Name = "Hall" };
        Host.Data.Restaurant.Sections.Add(hall);
        Host.Data.Tables.Add(table = new H.Table { Name = "5", Section = hall });
        var order = new H.Order { Number = 7, Sum = sum, Status = status };
        Host.Data.Orders.Add(order);
        return order;
    }

    /// <summary>
    /// Builds the request that the payment and banquet commands read; a missing type is sent as
    /// Guid.Empty, and the default sum of 0 and empty id are sent as they are.
    /// </summary>
    static RequestJSON Pay(H.Order order, H.PaymentType type = null, decimal sum = 0, Guid id = default) =>
        new RequestJSON { OrderId = order.Id, TypeId = type?.Id ?? Guid.Empty, Price = sum, id = id };

    [Fact]
    public void PaymentsAreAddedChangedAndRemovedAndNeedAType()
    {
        // The order of 30 starts with no payments, so the cash payment of 10 becomes its only
        // payment.
        var order = Start(30);
        var answer = Tcp.Ask("EditPayment", Pay(order, cash, 10)).Json<PaymentElement[]>();
        var payment = order.Payments.Single();
        Assert.Equal((cash.Id, 10m), (payment.Type.Id, payment.Sum));
        Assert.Equal(new[] { Guid.Empty, Guid.Empty, payment.Id }, answer.Select(p => p.Guid));    // the types, then the payments
        // Giving the payment's id without a type changes the existing payment's sum from 10 to 12.
        Tcp.Ask("EditPayment", Pay(order, sum: 12, id: payment.Id));
        Assert.Equal(12m, payment.Sum);
        // Without an id or a type there is nothing to edit and no type to create a payment with,
        // so the listener answers with error 92.
        Assert.Equal(92, Tcp.Ask("EditPayment", Pay(order, sum: 3)).ErrorCode);
        Tcp.Ask("EditDonation", Pay(order, card, 5));
        Tcp.Ask("EditPayment", Pay(order, id: payment.Id));                                         // a sum of 0 removes
        var donation = order.Payments.Single();
        var listed = Tcp.Ask("GetPayments", Pay(order)).Json<PaymentElement[]>();
        // The card donation of 5 is the last entry listed, and its DonationId is the id of the
        // host payment it created.
        Assert.Equal(("Card", 5m, donation.Id), (listed.Last().Name, listed.Last().Sum, listed.Last().DonationId));
        // Two payment-type entries plus the donation; the removed cash payment is no longer
        // listed.
        Assert.Equal(3, listed.Length);
    }

    [Fact]
    public void PayOrderPaysTheRestAndClosesTheOrderWithTheRegistersNumbers()
    {
        var order = Start(30);
        // Order sum 30 less the discount of 3 leaves 27 to pay; the cash payment of 10 leaves 17.
        order.DiscountSum = 3;                                                                      // 10 %
        order.Payments.Add(new H.Payment { Type = cash, Sum = 10 });
        Assert.Equal(92, Tcp.Ask("PayOrder", Pay(order)).ErrorCode);                                // 17 left and no type for it
        // The plug-in prints one cheque for each payment, and the register numbers them 1 and 2.
        Assert.Equal(new[] { 1, 2 }, Tcp.Ask("PayOrder", Pay(order, card)).Json<CloseOrderResponse>().FiscalNumbers);
        // Each cheque reads as order number, payment type and sum: the existing 10 in cash, then
        // the remaining 17 by card.
        Assert.Equal(new[] { "7 Cash 10", "7 Card 17" }, Host.Data.CashRegister.Cheques);
        Assert.Equal(OrderStatus.Closed, order.Status);
        // Paying an order that is already closed returns 152.
        Assert.Equal(152, Tcp.Ask("PayOrder", Pay(order, card)).ErrorCode);
    }

    [Fact]
    public void CancelBillOpensTheBilledOrderAgain()
    {
        var order = Start(30, OrderStatus.Bill);
        // A billed order has a precheque print date, and cancelling the bill must clear it.
        order.PrechequeInfo = new H.PrechequeInfo { PrechequePrintDate = DateTime.Now };
        // Code 0 means the command succeeded.
        Assert.Equal(0, Tcp.Ask("CancelBill", Pay(order)).ErrorCode);
        Assert.Equal((OrderStatus.New, (DateTime?)null), (order.Status, order.PrechequeInfo.PrechequePrintDate));
    }

    [Fact]
    public void BanquetsAreListedAndEditedWithTheHostsTablesAndClients()
    {
        Start(0);
        var ann = new H.Client { Name = "Ann" };
        Host.Data.Clients.Add(ann);
        // A Prepared reserve with an incoming order is what GetBanquets is expected to list.
        var reserve = new H.Reserve { Status = ReserveStatus.Prepared, IncomingOrderId = Guid.NewGuid() };
        Host.Data.Reserves.Add(reserve);
        // The list is emptied so that GetBanquets finds the reserve as new and moves the revision
        // by exactly one.
        Plugin.Banquets = new List<IReserve>();
        var revision = Plugin.BanquetsRevision;

        var package = Tcp.Ask("GetBanquets").Json<BanquetsPackage>();
        Assert.Equal((reserve.Id, revision + 1), (package.banquets.Single().guid, package.BanquetsRevision));
        Assert.Contains(package.clients, c => c.Id == ann.Id);

        var start = new DateTime(2030, 5, 1, 19, 0, 0);
        // Giving an existing reserve's guid edits that reserve instead of creating one; the table,
        // client, guest count and start time are copied onto it.
        var edited = OrderFilters2.ReadJson<BanquetElement>(Tcp.Ask("BanquetEdit", new BanquetElement { guid = reserve.Id, tables = new List<Guid> { table.Id }, clientid = ann.Id, guestscount = 8, estimatedstarttime = start }).json);
        // The section name in the answer comes from the section of table 5, which is Hall.
        Assert.Equal(("Hall", "Ann", 8, start), (edited.sectname, edited.client.Name, reserve.GuestsCount, reserve.PreorderTime));
        Assert.Equal(new ITable[] { table }, reserve.Tables);
        Assert.Same(ann, reserve.Client);
        // Without a guid, BanquetEdit creates a new reserve in the host and returns its id.
        var created = Tcp.Ask("BanquetEdit", new BanquetElement { comment = "Birthday" }).Json<BanquetElement>();
        Assert.Equal("Birthday", Host.Data.Reserves.Single(r => r.Id == created.guid).Comment);
        // An unknown banquet guid returns 65.
        Assert.Equal(65, Tcp.Ask("BanquetEdit", new BanquetElement { guid = Guid.NewGuid() }).ErrorCode);
        // An unknown table id returns 137, even when the request creates a new banquet.
        Assert.Equal(137, Tcp.Ask("BanquetEdit", new BanquetElement { tables = new List<Guid> { Guid.NewGuid() } }).ErrorCode);
    }

    [Fact]
    public void BanquetIsStartedPrintedAndCancelledWhileTheHostHasIt()
    {
        Start(0);
        var reserve = new H.Reserve { GuestsCount = 6, Comment = "Anniversary", Client = new H.Client { Name = "Ann" } };
        reserve.Tables.Add(table);
        Host.Data.Reserves.Add(reserve);
        var banquet = new RequestJSON { BanquetId = reserve.Id };

        // StartBanquet opens an order for the reserve and returns that order's id.
        var id = Tcp.Ask("StartBanquet", banquet).Json<BanquetElement>().orderid;
        var order = Host.Data.Orders.Single(o => o.Id == id);
        Assert.Equal((ReserveStatus.Opened, (IReserve)reserve), (reserve.Status, order.Reserve));
        // An item and a sum are added after the start so the printed banquet can show them.
        order.Items.Add(new H.OrderItem { Product = new H.Product { Name = "Cake" }, Amount = 2 });
        order.Sum = 40;
        Tcp.Ask("PrintBanquet", banquet);
        Tcp.Ask("PrintTableReservedCheque", banquet);
        // The banquet receipt lists the table, client, guest count, comment, each item with its
        // amount, and the sum; the reserved-table cheque lists only the table and client.
        Assert.Equal(new[] { "Banquet\n5\nAnn\nGuests: 6\nAnniversary\nCake x2\nSum: 40", "Table reserved\n5\nAnn" }, Host.Data.ReceiptPrinter.Printed);
        Tcp.Ask("CancelReserve", banquet);
        Assert.Equal(ReserveStatus.Cancelled, reserve.Status);
        // Once the host no longer has the reserve, PrintBanquet returns 65, the same code as for
        // an unknown banquet id.
        Host.Data.Reserves.Clear();
        Assert.Equal(65, Tcp.Ask("PrintBanquet", banquet).ErrorCode);
    }

    [Fact]
    public void DeliveryIsCreatedForAHostClientAndMovesToDelivered()
    {
        Start(0);
        var address = new H.Address { Street = new H.Street { Name = "Main" }, House = "1" };
        var bob = new H.Client { Name = "Bob" };
        bob.Phones.Add(new H.Phone { PhoneNumber = "555" });
        bob.Addresses.Add(address);
        Host.Data.Clients.Add(bob);
        // Sets up the delivery system with Courier settings, as a settings change would.
        Plugin.GetDeliverySystem(new EntityChangedEventArgs<IDeliverySettings>(new H.DeliverySettings { ServiceType = DeliverySettingsServiceType.Courier }));

        // The client and address are given only by id; the plug-in takes the street and phone from
        // the host's client.
        var created = OrderFilters2.ReadJson<DeliveryOrder>(Tcp.Ask("DeliveryEdit", new DeliveryOrder { Client = new ClientElement { Id = bob.Id }, Address = new Address { Id = address.Id }, Comment = "Ring" }).json);
        var delivery = Host.Data.Orders.OfType<H.DeliveryOrder>().Single();
        Assert.Equal((delivery.Id, "Main", "555", "Ring"), (created.Id, created.Address.Street.Name, created.Phone, delivery.Comment));
        Assert.Same(address, delivery.Address);
        // Each command moves the delivery one status further, so the order of this list matters.
        foreach (var (command, status) in new[] { ("DeliveryConfirm", DeliveryStatus.Confirmed), ("DeliveryReady", DeliveryStatus.Ready),
                     ("DeliveryDispatch", DeliveryStatus.Dispatched), ("DeliveryDelivered", DeliveryStatus.Delivered) })
        {
            Tcp.Ask(command, new RequestJSON { OrderId = delivery.Id });
            Assert.Equal(status, delivery.DeliveryStatus);
        }
        var package = OrderFilters2.ReadJson<DeliveryPackage>(Tcp.Ask("GetDeliveries").json);
        var listed = package.deliveries.Single();
        Assert.Equal((delivery.Id, DeliveryStatus.Delivered, DeliverySettingsServiceType.Courier), (listed.Id, listed.DeliveryStatus, package.Settings.ServiceType));
        // The package reports the delivery system's current revision.
        Assert.Equal(DeliverySystem.Instance.Revision, package.DeliveryRevision);

        // After the host deletes the order, both status changes and edits return 19.
        Host.Operations.DeleteOrder(delivery, "gone");
        Assert.Equal(19, Tcp.Ask("DeliveryReady", new RequestJSON { OrderId = delivery.Id }).ErrorCode);
        Assert.Equal(19, Tcp.Ask("DeliveryEdit", new DeliveryOrder { Id = delivery.Id }).ErrorCode);
    }
}
