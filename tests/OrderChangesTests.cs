/*
 * Sends order-level commands through the listener and checks the host order afterwards. The
 * commands cover discounts, order type, price category, waiter, tables, combining, unlocking,
 * deleting, kitchen status, printing, the custom script and service start and stop. Two tests
 * drive the timed transactions. They shorten the static Transaction.interval and restore it in
 * finally, because every test shares that value. The helpers build host orders, attach items and
 * stamp requests with the order id. Add also registers a new host product for the device to add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HostStub;
using OrderFilters;
using OrderSyncCore;
using Resto.Front.Api.Data.Orders;
using SmartOrderPlugin;
using Xunit;
using Order = HostStub.Order;

// Order-level changes, the kitchen, timed transactions and the custom script, as a waiter's device sends them.
public class OrderChangesTests
{
    /// <summary>
    /// Saved through host operations so the plugin can find the order by id. Its number is one past
    /// the count of orders already in Host.Data.
    /// </summary>
    static Order NewOrder(Guid? table = null)
    {
        var order = new Order { Number = Host.Data.Orders.Count + 1, TableId = table };
        Host.Operations.SaveOrder(order);
        return order;
    }

    /// <summary>
    /// Attaches a fresh product with the given name. With no item passed it is a product line. A
    /// passed item, such as a service item, keeps its own type.
    /// </summary>
    static OrderItem Item(Order order, string name, OrderItem item = null)
    {
        item ??= new OrderProductItem();
        item.Product = new HostStub.Product { Name = name };
        order.Items.Add(item);
        return item;
    }

    /// <summary>
    /// The request gets the order's id, and a new request is made when none is given. The result is
    /// the (command, body) pair that Tcp.Send takes.
    /// </summary>
    static (string, object) On(string command, Order order, RequestJSON request = null)
    {
        (request ??= new RequestJSON()).OrderId = order.Id;
        return (command, request);
    }

    // A product of the host, added to the order by the device.
    static (string, object) Add(Order order, string name, decimal price = 0)
    {
        var product = new HostStub.Product { Name = name, DefaultPrice = price };
        Host.Data.Products.Add(product);
        return On("AddOrderItemProduct", order, new() { ProductId = product.Id });
    }

    /// <summary>
    /// Read under the list's lock, since timer handlers send messages from other threads.
    /// </summary>
    static int Sent(string type) { lock (Host.Notifications.Sent) return Host.Notifications.Sent.Count(m => m.Key == type); }

    [Fact]
    public void OrderLevelChangesReachTheHostOrder()
    {
        Host.Reset();
        var order = NewOrder();
        var other = NewOrder();
        Item(other, "Tea").Price = 50;
        other.Sum = 50;
        var manual = new DiscountType { Name = "Manual" };
        var tenth = new DiscountType { Name = "Tenth", Fixed = true, Percent = 10 };
        var section = new HostStub.Section { Name = "Hall" };
        var tables = new[] { new Table { Name = "1", Section = section }, new Table { Name = "2", Section = section } };
        var (waiter, category, removal, type) = (new HostStub.User { Name = "Ann" }, new HostStub.PriceCategory(), new HostStub.RemovalType { Name = "Mistake" }, new OrderTypeInfo());
        Host.Data.Restaurant.Sections.Add(section);
        Host.Data.Tables.AddRange(tables);
        Host.Data.DiscountTypes.AddRange(new[] { manual, tenth });
        Host.Data.Users.Add(waiter);
        Host.Data.PriceCategories.Add(category);
        Host.Data.RemovalTypes.Add(removal);
        Host.Data.OrderTypes.Add(type);
        Plugin.OrderTypes = new List<IOrderType>();   // as a start leaves it, before any GetOrderTypes
        Plugin.LockedOrders.Clear();
        // A five-minute lock on the order gives UnlockOrder something to remove, and that removal
        // sends one SmartOrderLocking notification.
        Plugin.LockedOrders.Add(new LockedOrder { OrderId = order.Id, TimeOut = DateTime.Now.AddMinutes(5) });
        Host.Operations.AddOrderDiscount(order, manual, 5);
        // Ten commands go in one batch and are answered in order. The manual discount of 15 goes
        // on other. EditDiscount with only the manual id, not enabled, removes the 5 on order. The
        // fixed tenth ignores the 15 sent with it, and after CombineOrders it takes 10 % of the
        // Tea's 50, which is 5.
        var answers = Tcp.Send(On("EditDiscount", other, new() { id = manual.Id, IsEnabled = true, Price = 15 }), On("EditDiscount", order, new() { id = manual.Id }),
            On("EditDiscount", order, new() { id = tenth.Id, IsEnabled = true, Price = 15 }),
            On("SetOrderTypes", order, new() { TypeId = type.Id }), On("SetPriceCategory", order, new() { id = category.Id }),
            On("ChangeOrderWaiter", order, new() { id = waiter.Id }), On("ChangeOrderTables", order, new() { GroupIds = new() { tables[1].Id, tables[0].Id } }),
            On("CombineOrders", order, new() { GroupIds = new() { other.Id } }), On("UnlockOrder", order), On("DeleteOrder", order, new() { id = removal.Id }));

        // All ten answers carry code 0.
        Assert.Equal(new int[10], answers.Select(a => a.ErrorCode));
        Assert.Equal(tenth, Assert.Single(order.OrderDiscounts).Key);
        Assert.Equal((15m, 5m), (other.DiscountSum, order.DiscountSum));   // a fixed type takes its percent (of the Tea's 50), not the sum sent
        Assert.Equal(new object[] { type, category, waiter }, new object[] { order.OrderTypeInfo, order.OrderPriceCategory, order.OrderWaiter });
        // The first table id sent becomes the order's table, and the session keeps the tables in
        // the order they were sent.
        Assert.Equal(new Guid?[] { tables[1].Id, tables[1].Id, tables[0].Id }, order.Session.Tables.Select(t => (Guid?)t.Id).Prepend(order.TableId));
        // Combining moves Tea into the order and marks other as deleted.
        Assert.Equal(("Tea", true), (Assert.Single(order.Items).Product.Name, other.Deleted));
        Assert.Empty(Plugin.LockedOrders);
        Assert.Equal(1, Sent(Plugin.SmartOrderLocking));
        Assert.Equal((true, "Mistake"), (order.Deleted, order.DeletionReason));
    }

    [Fact]
    public void UnknownWaiterOrTableAnswersItsCode()
    {
        Host.Reset();
        var order = NewOrder();
        var answers = Tcp.Send(On("ChangeOrderWaiter", order, new() { id = Guid.NewGuid() }), On("ChangeOrderTables", order, new() { GroupIds = new() { Guid.NewGuid() } }));
        Assert.Equal(new[] { (136, "Waiter not found"), (137, "Table not found") }, answers.Select(a => (a.ErrorCode, a.Text)));
        // Neither refused command changed the order.
        Assert.True(order.OrderWaiter == null && order.TableId == null);
    }

    [Fact]
    public void KitchenCooksServesOnlyCookedItemsAndPrintsTheChosenOnes()
    {
        Host.Reset();
        var order = NewOrder();
        var (soup, cake) = (Item(order, "Soup"), Item(order, "Cake"));
        // StartCooking moves every item of the order into Cooking.
        Assert.Equal(0, Tcp.Send(On("StartCooking", order)).Single().ErrorCode);
        Assert.All(order.Items, i => Assert.Equal(OrderItemStatus.Cooking, i.WorkflowStatus));

        var serveSoup = On("ChangeProdStatus", order, new() { GroupIds = new() { soup.Id } });
        // Serving an item that is still cooking is refused with 184, and its status stays as it
        // was.
        Assert.Equal(184, Tcp.Send(serveSoup).Single().ErrorCode);
        soup.WorkflowStatus = OrderItemStatus.Cooked;       // the kitchen is done
        Assert.Equal(0, Tcp.Send(serveSoup).Single().ErrorCode);
        Assert.Equal((OrderItemStatus.Served, OrderItemStatus.Cooking), (soup.WorkflowStatus, cake.WorkflowStatus));

        // Only the chosen Cake is printed. The ticket holds the order number, then each line as
        // name x amount.
        Tcp.Send(On("PrintOrderItemProduct", order, new() { GroupIds = new() { cake.Id } }));
        Assert.Equal($"Order {order.Number}\nCake x1", Assert.Single(Host.Data.ReceiptPrinter.Printed));
    }

    [Fact]
    public void ProlongedTransactionOutlivesItsFiredTimerAndConfirmSavesTheEdit()
    {
        Host.Reset();
        // Saved, because the shortened interval must not reach other tests.
        var interval = Transaction.interval;
        try
        {
            var order = NewOrder(Guid.NewGuid());
            var prolong = new ClientRequest { request = OrderDataExchange.JsonSerializeObject(new RequestJSON { OrderId = order.Id }) };
            // Holding transactionLock keeps the fired timer's handler waiting. The second prolong
            // therefore happens before that handler runs.
            lock (OrderFilters2.transactionLock)
            {
                // 100 ms, so the first timer fires well within the one-second sleep.
                Transaction.interval = 100;
                Assert.Equal(0, new OrderFilters2().ProlongTransaction06(prolong).ErrorCode);   // the order is held
                // The Soup is added inside the held transaction and stays unsaved until confirmed.
                Tcp.Send(Add(order, "Soup"));
                Thread.Sleep(1000);                  // its timer fires and waits for the lock
                // The second prolong uses a 60-second timer, so no further timeout can fire during
                // the test.
                Transaction.interval = 60000;
                new OrderFilters2().ProlongTransaction06(prolong);
            }
            Thread.Sleep(500);                       // the fired timer's handler runs, and finds itself replaced
            Assert.Equal(order.Id, Assert.Single(Plugin.TimedTransactions).id);
            Assert.Equal(0, Tcp.Send(On("ConfirmTransaction", order)).Single().ErrorCode);
            // Confirming kept the Soup and sent no GeneralMessage, so no cancellation ran.
            Assert.Equal((1, 0), (order.Items.Count, Sent("GeneralMessage")));
            Assert.Equal("SaveOrder", ((OrderCommand)order.CommandLog.Last()).Name);
            Assert.Empty(Plugin.TimedTransactions);
            Assert.Equal(51, Tcp.Send(On("ConfirmTransaction", order)).Single().ErrorCode);  // nothing held any more
        }
        finally { Transaction.interval = interval; }
    }

    [Fact]
    public void TransactionLeftAloneIsCancelledOrItsQrOrderDeleted()
    {
        Host.Reset();
        var interval = Transaction.interval;
        // 300 ms, so all three held orders time out shortly after the batch.
        Transaction.interval = 300;
        try
        {
            var (atTable, qr, qr2) = (NewOrder(Guid.NewGuid()), NewOrder(), NewOrder());
            Tcp.Send(On("ProlongTransaction", atTable), Add(atTable, "Soup"), On("ProlongTransaction", qr), On("ProlongTransaction", qr2));   // the Soup is not saved
            // Waits until three GeneralMessages were sent and all three transaction slots on
            // OrderFilters2 are empty.
            LifecycleTests.WaitFor(() => Sent("GeneralMessage") == 3 && new[] { OrderFilters2.order_transac1, OrderFilters2.order_transac2, OrderFilters2.order_transac3 }.All(o => o == null));
            // The table order loses its unsaved Soup and ends in Bill status.
            Assert.Equal((0, OrderStatus.Bill), (atTable.Items.Count, atTable.Status));
            Assert.All(new[] { qr, qr2 }, o => Assert.Equal((true, "QR"), (o.Deleted, o.DeletionReason)));   // each QR order its own
            // Each timeout was also sent as a legacy GeneralMessage.
            Assert.Equal(3, Host.LegacyNotifications.Sent.Count(m => m.Key == "GeneralMessage"));
            Assert.Empty(Plugin.TimedTransactions);
        }
        finally { Transaction.interval = interval; }
    }

    [Fact]
    public void CustomScriptSummarisesTheOrderAndServicesStartAndStop()
    {
        Host.Reset();
        var order = NewOrder();
        var soup = Item(order, "Soup");
        (soup.Amount, soup.Price) = (2, 6.25m);
        var tea = Item(order, "Tea");
        var billiards = (OrderServiceItem)Item(order, "Billiards", new OrderServiceItem());
        Host.Operations.AddOrderDiscount(order, new DiscountType(), 2.5m);
        var summary = Tcp.Send(On("MultiDeleteOrderItemProduct", order, new() { id = tea.Id }), On("CustomScript", order))[1];   // a removed Tea is not listed
        // The sum 10 is the Soup's 12.5 less the 2.5 discount. The text lists the remaining lines
        // as name x amount.
        Assert.Equal((order.Number, 10m, "Soup x2\nBilliards x1"), (summary.num, summary.sum, summary.Text));

        // IsEnabled set starts the service, so only ServiceStart is filled.
        Tcp.Send(On("StartStopService", order, new() { id = billiards.Id, IsEnabled = true }));
        Assert.Equal((true, false), (billiards.ServiceStart != null, billiards.ServiceStop != null));
        // Without IsEnabled the same command stops the service.
        Tcp.Send(On("StartStopService", order, new() { id = billiards.Id }));
        Assert.True(billiards.ServiceStop >= billiards.ServiceStart);
    }

    [Fact]
    public void PercentDiscountFollowsTheOrdersSumAndAGivenSumStays()
    {
        Host.Reset();
        var order = NewOrder();
        var (tenth, manual) = (new DiscountType { Name = "Tenth", Fixed = true, Percent = 10 }, new DiscountType { Name = "Manual" });
        Host.Data.DiscountTypes.AddRange(new[] { tenth, manual });
        // Tea 22 is added first, then the tenth with no price and the manual discount with 3.
        // Coffee 25 comes after both discounts.
        Tcp.Send(Add(order, "Tea", 22), On("EditDiscount", order, new() { id = tenth.Id, IsEnabled = true }),
            On("EditDiscount", order, new() { id = manual.Id, IsEnabled = true, Price = 3 }), Add(order, "Coffee", 25));
        // Read after Coffee was added, so the percent is worked on 47 while the manual sum stays
        // 3.
        var view = OrderFilters2.ReadJson<OrderPackage>(new OrderFilters2().GetOrder10(new ClientRequest
        { request = OrderDataExchange.JsonSerializeObject(new RequestJSON { OrderId = order.Id }) }, new OrderFilters2.DeviceLicence()).json).Order;
        Assert.Equal((4.7m, 3m, 39.3m), (view.Discounts[0].DiscountSum, view.Discounts[1].DiscountSum, view.ResultSum));   // 10 % of 47, and 3
    }
}
