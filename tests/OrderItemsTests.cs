/*
 * Builds a small menu on the host and sends item commands over TCP. The order is read back by
 * calling GetOrder10 directly with a DeviceLicence, because the listener refuses that command.
 * Lines flattens the view into Level:Text tokens, so a whole tree of guests, items, modifiers,
 * compounds and combos can be compared as one string. Commands that create items or guests answer
 * ChangedGuids pairs, which Ids reads, mapping the device's temporary id to the host's. Start
 * resets the host and refills the static fields, so it must come first in every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using H = HostStub;
using Host = HostStub.Host;
using OrderFilters;
using OrderSyncCore;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using SmartOrderPlugin;
using Xunit;
using OrderType = Resto.Front.Api.Data.Orders.OrderType;
using R = SmartOrderPlugin.RequestJSON;
using Course = Resto.Front.Api.Data.Orders.OrderItemCourse;

// The order commands on a stand-in host's order, sent to the listener and read back with GetOrder behind the licence check.
public class OrderItemsTests
{
    /// <summary>
    /// Static and refilled by Start, so any test that skips Start would see the previous test's
    /// objects.
    /// </summary>
    static H.Product soup, bread, pizza, funghi, cheese;
    static H.ProductSize small, large;
    static H.Order order;
    static IOrderGuest ann;
    static H.Operations Ops => Host.Operations;

    // Soup needs one bread; pizza and funghi come in S or L (1.5 times) and take up to two cheese.
    static void Start()
    {
        Host.Reset();
        bread = new H.Product { Name = "Bread", DefaultPrice = 1 };
        cheese = new H.Product { Name = "Cheese", DefaultPrice = 2 };
        soup = new H.Product { Name = "Soup", DefaultPrice = 5 };
        soup.Modifiers.Add(new H.ProductModifier { Product = bread, MinAmount = 1, DefaultAmount = 1 });
        pizza = new H.Product { Name = "Pizza", DefaultPrice = 10 };
        funghi = new H.Product { Name = "Funghi", DefaultPrice = 8 };
        small = new H.ProductSize { Name = "S", IsDefault = true };
        large = new H.ProductSize { Name = "L", Multiplier = 1.5m };
        foreach (var p in new[] { pizza, funghi })
        {
            p.Modifiers.Add(new H.ProductModifier { Product = cheese, MaxAmount = 2 });
            var scale = new H.ProductScale { Product = p };
            scale.Sizes.AddRange(new[] { small, large });
            Host.Data.Scales.Add(scale);
        }
        Host.Data.Products.AddRange(new[] { soup, bread, pizza, funghi, cheese });
        order = (H.Order)Ops.CreateOrder(OrderType.Regular);
        ann = Ops.AddOrderGuest(order, "Ann");
    }

    /// <summary>
    /// GetOrder10 is called in-process with a DeviceLicence and never goes through the TCP
    /// listener.
    /// </summary>
    static ClientResponse Get(Guid id) =>
        new OrderFilters2().GetOrder10(new ClientRequest { request = OrderDataExchange.JsonSerializeObject(new R { OrderId = id }) }, new OrderFilters2.DeviceLicence());

    static DeliveryOrder View(Guid id) => OrderFilters2.ReadJson<OrderPackage>(Get(id).json).Order;

    // Each line as Level:Text, with its compound and combo level when it has one.
    static string Lines(Guid id) => string.Join(", ", View(id).OrderItems.Select(l =>
        l.Level + ":" + l.Text + (l.CompoundLevel == 0 ? "" : " " + l.CompoundLevel) + (l.ComboLevel == 0 ? "" : " " + l.ComboLevel)));

    /// <summary>
    /// Each pair is (device's temporary id, host's id), in the order the answer lists them.
    /// </summary>
    static (Guid, Guid)[] Ids(ClientResponse r) => r.Json<ChangedGuids>().Guids.Select(g => (g.Old, g.New)).ToArray();
    /// <summary>
    /// A one-entry modifier list in the form the item commands take.
    /// </summary>
    static List<ModList> Mod(H.Product p, int count) => new List<ModList> { new ModList { id = p.Id, Count = count } };

    // A request on the test's order unless it names another.
    static (string, object) Q(string command, R r)
    {
        if (r.OrderId == Guid.Empty) r.OrderId = order.Id;
        return (command, r);
    }

    [Fact]
    public void OrderViewShowsGuestsLinesAndSumsBehindTheLicenceCheck()
    {
        Start();
        // Two soups for Ann in course First with the comment "hot". The required bread comes with
        // its default amount of one.
        var soupItem = Ops.AddOrderProductItem(order, soup, 2, ann, null, Course.First, "hot", null);
        // A large pizza is 10 x 1.5 = 15, and one cheese at 2 brings the line to 17.
        Ops.AddOrderProductItem(order, pizza, 1, null, large, Course.None, null, new[] { ((IProduct)cheese, 1) });
        Ops.AddOrderDiscount(order, new HostStub.DiscountType { Name = "Staff" }, 4m);

        var view = View(order.Id);
        // FullSum 29 is the soups 2 x (5 + 1) = 12 plus the pizza's 17. ResultSum 25 is that less
        // the Staff 4.
        Assert.Equal(("Staff", 4m, 25m), (view.Discounts.Single().Name, view.Discounts.Single().DiscountSum, view.ResultSum));
        Assert.Equal(1, Get(order.Id).num);   // GetCourseStatus: nothing cooking yet
        Assert.Equal((order.Id, 1, 29m, OrdStatus.Create), (view.Id, view.GuestsCount, view.FullSum, view.Status));
        Assert.Equal("Guest:Ann, Product:Soup, SimpleMod:Bread, Comment:hot, Product:Pizza, SimpleMod:Cheese", Lines(order.Id));
        var (s, p) = (view.OrderItems[1], view.OrderItems[4]);
        // The bread line's Parent is the soup item's id, which is how modifier lines point back to
        // their item.
        Assert.Equal((ann.Id, Course.First, 2m, 6m, 2, soupItem.Id), (s.Guest, s.Course, s.Count, s.Sum, s.Number, view.OrderItems[2].Parent));
        Assert.Equal((large.Id, 15m, 17m), (p.Size, p.Price, p.Sum));
        Assert.Empty(Tcp.SendRaw("<Requests><Request request=''>GetOrder</Request></Requests>"));   // the check refuses over TCP
    }

    [Fact]
    public void AddedProductTakesSizeModifiersAmountGuestCourseAndComment()
    {
        Start();
        var temp = Guid.NewGuid();
        // Price carries the amount of 2 and Rank the course, where 2 means Second. FullSum 38
        // traces as 2 x (15 + 2 cheese x 2).
        var answer = Tcp.Ask("AddOrderItemProduct", new R
        { OrderId = order.Id, id = temp, ProductId = pizza.Id, SizeId = large.Id, Price = 2, GuestId = ann.Id, Rank = 2, Text = "well done", Modifiers = Mod(cheese, 2) });

        Assert.Equal((temp, order.Items.Single().Id), Ids(answer).Single());
        Assert.Equal("Guest:Ann, Product:Pizza, SimpleMod:Cheese, Comment:well done", Lines(order.Id));
        var view = View(order.Id);
        var line = view.OrderItems[1];
        Assert.Equal((2m, large.Id, Course.Second, ann.Id, 38m), (line.Count, line.Size, line.Course, line.Guest, view.FullSum));
    }

    [Fact]
    public void ProductAddedWithoutSizeTakesItsDefaultSize()
    {
        Start();
        Tcp.Ask("AddOrderItemProduct", new R { OrderId = order.Id, ProductId = pizza.Id });
        // With no SizeId the item takes the scale's default size, S.
        Assert.Equal(small, order.Items.Single().Size);
    }

    [Fact]
    public void ErrorsAnswerTheirCodes()
    {
        Start();
        var item = Ops.AddOrderProductItem(order, soup, 1, ann, null, Course.None, null, null);
        // An unknown product answers 60, and an unknown order answers OrderNotFound rather than an
        // error code.
        Assert.Equal(60, Tcp.Ask("AddOrderItemProduct", new R { OrderId = order.Id, ProductId = Guid.NewGuid() }).ErrorCode);
        Assert.Equal(ClientRequestResult.OrderNotFound, Tcp.Ask("ChangeComment", new R { OrderId = Guid.NewGuid(), id = item.Id }).ClientRequestResult);

        // With the order closed, adding answers 152, deleting 171 and commenting 51, and none of
        // them changes the item.
        order.Status = OrderStatus.Closed;
        var answers = Tcp.Send(Q("AddOrderItemProduct", new R { ProductId = soup.Id }), Q("MultiDeleteOrderItemProduct", new R { id = item.Id }),
            Q("ChangeComment", new R { id = item.Id, Text = "late" }));
        Assert.Equal(new[] { 152, 171, 51 }, answers.Select(a => a.ErrorCode));
        Assert.Equal("Cannot add to closed order", answers[0].Text);
        Assert.Equal((1, false, (string)null), (order.Items.Count, item.Deleted, item.Comment));
    }

    [Fact]
    public void CompoundAndComboComeWithTheirParts()
    {
        Start();
        var template = new H.CompoundItemTemplate { Name = "Half" };
        Host.Data.CompoundItemTemplates.Add(template);
        var (t1, t2, t3) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // The temporary ids t1, t2 and t3 map, in that order, to the host's compound item and its
        // primary and secondary halves.
        var compound = Tcp.Ask("AddOrderCombo", new CompoundItem
        {
            OrderId = order.Id, Guid = t1, MenuId = template.Id, GuestId = ann.Id, Secondary = new CompoundItemComponent { Guid = t3, MenuId = funghi.Id },
            Primary = new CompoundItemComponent { Guid = t2, MenuId = pizza.Id, SimpleMods = new List<SimpleModifier> { new SimpleModifier { MenuId = cheese.Id, Count = 1 } } }
        });
        var halves = ((H.OrderCompoundItem)order.Items[0]).RootItems;
        Assert.Equal(new[] { (t1, order.Items[0].Id), (t2, halves[0].Id), (t3, halves[1].Id) }, Ids(compound));

        // The combo reuses t1 as its own temporary id. Its parts carry no ids of their own, yet
        // each still gets a pair.
        var combo = Tcp.Ask("AddCombo", new SmartOrderPlugin.OrderCombo
        {
            OrderId = order.Id, Id = t1, Name = "Lunch", Price = 12, GuestId = ann.Id, OrderRootItems = new List<R> { new R { ProductId = soup.Id } },
            Items = new List<CompoundItem> { new CompoundItem { Primary = new CompoundItemComponent { MenuId = funghi.Id } } }
        });
        Assert.Equal(4, Ids(combo).Length);   // the combo, the soup, the compound and its half

        Assert.Equal("Guest:Ann, Compound:Half SplittedHeader, Product:Pizza Primary, SimpleMod:Cheese, Product:Funghi Secondary, Combo:Lunch ComboHeader, "
            + "Product:Soup ComboItem, SimpleMod:Bread ComboModifier, Compound:Funghi NotSplitted ComboItem, Product:Funghi Primary ComboItem", Lines(order.Id));
    }

    [Fact]
    public void ItemsChangeAsAsked()
    {
        Start();
        var bob = Ops.AddOrderGuest(order, "Bob");
        var other = Ops.CreateOrder(OrderType.Regular);
        var cid = Ops.AddOrderGuest(other, "Cid");
        var spoiled = new H.RemovalType { Name = "Spoiled" };
        Host.Data.RemovalTypes.Add(spoiled);
        // Three small pizzas. One of them is split off later, and the rest are deleted.
        var a = Ops.AddOrderProductItem(order, pizza, 3, ann, small, Course.None, null, null);
        var b = Ops.AddOrderProductItem(order, soup, 1, ann, null, Course.None, null, null);
        var c = Ops.AddOrderProductItem(order, funghi, 1, ann, small, Course.None, null, null);
        var cId = c.Id;

        // A batch of edits. Item a gets open price 7 and two cheese, then one unit split off. The
        // soup gets a comment, shares course 1 (First) with a, is set to amount 2 and moves to
        // Bob. Funghi is made large and moved into Cid's order, and a is finally deleted as
        // Spoiled.
        var r = Tcp.Send(Q("SetOpenPrice", new R { id = a.Id, SalePrice = 7 }), Q("ChangeModifiersAmount", new R { id = a.Id, Modifiers = Mod(cheese, 2) }),
            Q("SplitItem", new R { id = a.Id, Price = 1 }), Q("ChangeComment", new R { id = b.Id, Text = "no salt" }),
            Q("ChangeCourse", new R { GroupIds = new List<Guid> { a.Id, b.Id }, Rank = 1 }),
            ("MultiChangeOrderItemProductAmount", new List<R> { new R { OrderId = order.Id, id = b.Id, Price = 2 } }),
            Q("MoveOrderItemProduct", new R { id = b.Id, GuestId = bob.Id }), Q("SetProdSize", new R { id = c.Id, SizeId = large.Id }),
            Q("MoveOrderItemProduct", new R { id = c.Id, GuestId = cid.Id }), Q("MultiDeleteOrderItemProduct", new R { id = a.Id, TypeId = spoiled.Id }));
        Assert.All(r, x => Assert.Equal(0, x.ErrorCode));

        var part = order.Items[1];
        // SplitItem answers the old item's id paired with the new part's id.
        Assert.Equal((a.Id, part.Id), Ids(r[2]).Single());
        Assert.Equal((2m, 7m, Course.First, (IRemovalType)spoiled), (a.Amount, a.OpenPrice, a.Course, ((H.OrderItem)a).RemovalType));
        Assert.Equal((1m, 7m, 2m, 23m), (part.Amount, part.OpenPrice, part.ModifiersItems.Single().Amount, order.Sum));   // a deleted: the part 7 + 2 x 2, the soup (5 + 1) x 2
        Assert.Equal("Guest:Ann, Product:Pizza, SimpleMod:Cheese, Product:Pizza, SimpleMod:Cheese, Guest:Bob, Product:Soup, SimpleMod:Bread, Comment:no salt", Lines(order.Id));
        var lines = View(order.Id).OrderItems;
        Assert.Equal((true, 2m, Course.First, bob.Id), (lines[1].Deleted, lines[6].Count, lines[6].Course, lines[6].Guest));

        Assert.Equal((cId, c.Id), Ids(r[8]).Single());   // in another order the item gets a new id
        Assert.NotEqual(cId, c.Id);
        // In the other order the Funghi costs 8 x 1.5 = 12 at size L.
        Assert.Equal(("Guest:Cid, Product:Funghi", 12m), (Lines(other.Id), View(other.Id).FullSum));
    }

    [Fact]
    public void GuestIsAddedWithItsHostId()
    {
        Start();
        var temp = Guid.NewGuid();
        var answer = Tcp.Ask("AddOrderGuest", new R { OrderId = order.Id, id = temp, Text = "Bob" });
        // The temporary id maps to the host guest added after Ann.
        Assert.Equal((temp, order.Guests[1].Id), Ids(answer).Single());
        Assert.Equal("Guest:Ann, Guest:Bob", Lines(order.Id));
    }

    [Fact]
    public void PreliminaryOrderIsPricedFromTheMenuWithoutAnOrder()
    {
        Start();
        // Two large pizzas with one cheese each and one soup, sent as a raw JSON body. The first
        // product id varies so that the second request can name an unknown product.
        string Products(Guid first) => $"{{\"Products\":[{{\"Id\":\"{first}\",\"Amount\":2,\"ProductSizeId\":\"{large.Id}\",\"Modifiers\":[{{\"Id\":\"{cheese.Id}\",\"Amount\":1}}]}},{{\"Id\":\"{soup.Id}\",\"Amount\":1}}]}}";
        var answers = Tcp.Send(("AddPreliminaryOrder", Products(pizza.Id)), ("AddPreliminaryOrder", Products(Guid.NewGuid())));
        Assert.Equal((39m, 60), (answers[0].sum, answers[1].ErrorCode));   // 2 x (L 15 + cheese 2) + soup 5; an unknown product
        // Pricing created no host order, so only the order made by Start exists.
        Assert.Single(Host.Data.Orders);
    }
}
