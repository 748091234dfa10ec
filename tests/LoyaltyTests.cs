/*
 * Covers four loyalty paths. The first is the iikoCard client against CardService: authorising by
 * phone, reading wallets, updating orders, refreshing its token and deriving campaigns. The second
 * is the GuestCardData command and the iikoCard section of GetOrder10, before and after PayOrder.
 * The third is CustomLoyalty check-in and check-out against CustomLoyaltyService, keyed by order
 * id. The fourth is the Como commands against ComoService, which keep one guest list per order.
 * Each fixture helper resets the host and points the plugin's static address fields at a fresh
 * service, which the test disposes with using.
 */
using System;
using System.Linq;
using System.Net;
using HostStub;
using HostStub.Servers;
using OrderFilters;
using OrderSyncCore;
using Newtonsoft.Json.Linq;
using SmartOrderPlugin;
using Xunit;
using OrderCombo = HostStub.OrderCombo;
using Product = HostStub.Product;

// The loyalty paths against their stand-ins: the card client, the custom loyalty service, the guest and Como commands.
public class LoyaltyTests
{
    /// <summary>
    /// Every later iikoCard call in the test reaches this instance, because Plugin's static address
    /// and login are set to it. Ann's card C1 gets two wallets with balances 10 and 20. Bob's card
    /// C2 gets one wallet with balance 5.
    /// </summary>
    static CardService Cards()
    {
        Host.Reset();
        var cards = new CardService();
        (Plugin.iikoCardAddress, Plugin.iikoCardLogin) = (cards.Address, cards.Login);
        cards.AddGuest("Ann", "+1", "C1", 10, 20);
        cards.AddGuest("Bob", "+2", "C2", 5);
        return cards;
    }

    /// <summary>
    /// Only waiter pin 1234 is accepted. Ann's code 111 carries balances 10 and 50 and product
    /// SKU-1. Bob's code 222 carries balances 3 and 0.
    /// </summary>
    static CustomLoyaltyService Loyalty()
    {
        Host.Reset();
        var loyalty = new CustomLoyaltyService { WaiterPins = { "1234" } };
        loyalty.AddGuest("111", "Ann", 10, 50, "SKU-1");
        loyalty.AddGuest("222", "Bob", 3, 0);
        Plugin.LoyaltySystemAddress = loyalty.Address;
        return loyalty;
    }

    [Fact]
    public void CardClientAuthorizesGuestsReadsWalletsAndUpdatesOrders()
    {
        using var cards = Cards();
        var side = new ComboGroup { Name = "Side" };
        var soup = new OrderProductItem { Product = new Product(), Name = "Soup", Amount = 2, RealSum = 12, GroupId = side.Id };
        var combo = new OrderCombo { Product = new Product() };
        combo.Items.Add(new OrderComboGroup { Group = side });
        var a = new HostStub.Order { Sum = 11.9m, DiscountSum = 2, ChangeSum = 1, Items = { soup, combo } };
        var b = new HostStub.Order { Sum = 5, Items = { soup } };
        // Authorize ties the phone's card to the order id, and UpdateOrder and GetPayments later
        // use that tie. This is why Ann's order is sent under C1 and Bob's under C2.
        Assert.Equal("Ann", new iikoCard().Authorize("+1", a.Id).userData.name);
        Assert.Equal("C2", new iikoCard().Authorize("+2", b.Id).cardNumber);
        Assert.Equal(new[] { 10m, 20m }, iikoCard.UserWallets("C1").userWallets.Select(w => w.balance));
        Assert.Equal(5m, iikoCard.UserWallets("C2").userWallets.Single().balance);

        Assert.Equal(2, iikoCard.UpdateOrder(a, "SPRING").loyaltyResults.Length);   // one per wallet of Ann's card
        var sent = cards.Orders["C1"];
        Assert.Equal(new[] { "Soup", "Side" }, sent["items"].Select(i => (string)i["name"]));   // the line, then the combo's
        Assert.Equal((1m, 11, "SPRING"), ((decimal)sent["discount"], (int)sent["orderSum"], (string)sent["applicableMarketingCampaigns"][0]));
        Assert.Single(iikoCard.GetPayments(b).loyaltyResults);   // no payments: Bob's order is updated, items only
        Assert.Null(cards.Orders["C2"]["orderSum"]);
        b.Payments.Add(new Payment { Sum = 5 });
        Assert.Null(iikoCard.GetPayments(b));   // paid: no reply was kept for Bob's order (not Ann's)
        Assert.Single(cards.Tokens);   // got after the first call's 401, then reused
    }

    [Fact]
    public void RefusedTokenIsRefreshedOnceAndARefusedLoginReachesTheCaller()
    {
        using var cards = Cards();
        // This first call fetches the token that the next line then expires.
        iikoCard.UserWallets("C1");
        cards.Tokens[cards.Tokens.Keys.Single()] = DateTime.Now.AddMinutes(-1);   // the service ends it before its validTill
        // The refused call gets a new token and is repeated once, so the balance still comes back.
        Assert.Equal(10m, iikoCard.UserWallets("C1").userWallets[0].balance);
        // The refresh adds a second token and leaves the expired one in place.
        Assert.Equal(2, cards.Tokens.Count);
        cards.Tokens.Clear();
        // With no token held and a wrong login, the token request itself is refused.
        cards.Login = "other";
        Assert.Throws<WebException>(() => iikoCard.UserWallets("C1"));   // the token request's own 401 is not retried
    }

    [Fact]
    public void OnlyCampaignsInDateOfTypeDepositOrBonusAreDerived()
    {
        using var cards = Cards();
        var wallet = cards.Guests[1]["userWallets"][0]["id"];
        foreach (var (day, type) in new[] { (-1, 2), (-1, 3), (-1, 1), (-3, 2), (1, 3) })   // in date (-1..+1), expired, future
            cards.Campaigns.Add(JObject.FromObject(new { walletId = wallet, startDate = DateTime.Now.AddDays(day), endDate = DateTime.Now.AddDays(day + 2), giftofferdiscountratetype = type }));
        // Both program lists are static, so they are cleared first and afterwards hold only what
        // this test's campaigns derive.
        iikoCard.BonusPrograms.Clear();
        iikoCard.DepositPrograms.Clear();
        var order = new HostStub.Order { Sum = 5 };
        new iikoCard().Authorize("+2", order.Id);
        // No campaign name is passed here, so the service's own campaign list is what comes back
        // first.
        var results = iikoCard.UpdateOrder(order).loyaltyResults;
        Assert.Equal(new[] { 5, 2 }, results.Select(r => r.applicableMarketingCampaigns.Length));   // the service's, then the derived
        Assert.Equal(new[] { 2, 3 }, results[1].applicableMarketingCampaigns.Select(c => c.giftofferdiscountratetype));
        // The derived deposit program is stored with rate type 0, while the bonus program keeps
        // type 3.
        Assert.Equal(0, iikoCard.DepositPrograms.Single().giftofferdiscountratetype);
        Assert.Equal(3, iikoCard.BonusPrograms.Single().giftofferdiscountratetype);
    }

    [Fact]
    public void GuestCardDataGivesTheCardGuestWithWallets()
    {
        using var cards = Cards();
        // A fresh order id per call keeps each lookup separate. The phone in Text selects the
        // guest, and the answer is that guest with the card's wallets.
        var bob = Tcp.Ask("GuestCardData", new RequestJSON { OrderId = Guid.NewGuid(), Text = "+2" }).Json<Customer>();
        Assert.Equal(("Bob", "C2", 5m), (bob.Name, bob.CardNumber, bob.Wallets.Single().balance));
        Assert.Equal(2, Tcp.Ask("GuestCardData", new RequestJSON { OrderId = Guid.NewGuid(), Text = "+1" }).Json<Customer>().Wallets.Count);
        // A phone with no guest on the card service answers 51.
        Assert.Equal(51, Tcp.Ask("GuestCardData", new RequestJSON { OrderId = Guid.NewGuid(), Text = "+9" }).ErrorCode);
    }

    [Fact]
    public void OrderViewCarriesTheCardResultsOfAnAuthorizedGuestAndOncePaidTheReplyKeptAtPayOrder()
    {
        using var cards = Cards();
        var cash = new PaymentType { Name = "Cash" };
        Host.Data.PaymentTypes.Add(cash);
        HostStub.Order a = new() { Sum = 12, Items = { new OrderProductItem { Product = new Product(), Name = "Soup", Amount = 1, RealSum = 12 } } }, b = new() { Sum = 5 };
        Host.Data.Orders.AddRange(new[] { a, b });
        // Calls the handler directly with a DeviceLicence and returns only the iikoCard part of
        // the package. It is null when the order has no authorised card.
        iikoCard.UpdateResponse Card(HostStub.Order o) => OrderFilters2.ReadJson<OrderPackage>(new OrderFilters2().GetOrder10(   // behind the licence check
            new ClientRequest { request = OrderDataExchange.JsonSerializeObject(new RequestJSON { OrderId = o.Id }) }, new OrderFilters2.DeviceLicence()).json).iikoCard;

        // Ann's card becomes tied to order a here, before any GetOrder10 call.
        Tcp.Ask("GuestCardData", new RequestJSON { OrderId = a.Id, Text = "+1" });
        Assert.Equal(2, Card(a).loyaltyResults.Length);   // unpaid: the card service calculates the items
        Assert.Null(cards.Orders["C1"]["orderSum"]);
        // Paying with the host's cash type answers 0 and sends the order, now with its sum, to the
        // card service.
        Assert.Equal(0, Tcp.Ask("PayOrder", new RequestJSON { OrderId = a.Id, TypeId = cash.Id }).ErrorCode);
        Assert.Equal(12, (int)cards.Orders["C1"]["orderSum"]);   // updated before it was paid
        // Cleared, so that any later call to the card service would show up as a new entry.
        cards.Orders.Clear();
        Assert.Equal(2, Card(a).loyaltyResults.Length);
        Assert.Empty(cards.Orders);   // paid: the reply kept, no call
        Assert.Null(Card(b));   // no card
        Assert.Empty(cards.Orders);
    }

    [Fact]
    public void GuestsCheckInAndOutAndTheServiceGivesTheirLoyaltyAndLimits()
    {
        using var loyalty = Loyalty();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid();
        // Status carries the waiter pin and Text the guest code. The answer holds the waiter
        // message and the guest's product SKUs.
        var ann = Tcp.Ask("GuestCheckIn", new RequestJSON { OrderId = a, Text = "111", Status = "1234" }).Json<CustomLoyalty.LoyaltyResponse>();
        Assert.Equal(("Guest Ann", "SKU-1"), (ann.WaiterMessage, ann.ProductSKUs.Single()));
        Tcp.Ask("GuestCheckIn", new RequestJSON { OrderId = b, Text = "222", Status = "1234" });
        // GetLoyalty reads back the wallets kept for order a since its check-in.
        Assert.Equal(new[] { 10m, 50m }, CustomLoyalty.GetLoyalty(a).UserWallets.Select(w => w.Balance));
        var limits = CustomLoyalty.GetPaymentLimits(b);
        Assert.Equal((3m, 0m), (limits.BonusSum, limits.DepositSum));
        // Check-out answers with no wallets and also clears what GetLoyalty keeps for a, while Bob
        // stays checked in on b.
        Assert.Null(Tcp.Ask("GuestCheckOut", new RequestJSON { OrderId = a, Status = "1234" }).Json<CustomLoyalty.LoyaltyResponse>().UserWallets);
        Assert.Null(CustomLoyalty.GetLoyalty(a).UserWallets);
        Assert.Equal("Guest Bob", CustomLoyalty.GetLoyalty(b).WaiterMessage);
    }

    [Fact]
    public void CheckInWithAWrongWaiterPinOrAnUnknownCodeIsError51()
    {
        using var loyalty = Loyalty();
        Assert.Equal(51, Tcp.Ask("GuestCheckIn", new RequestJSON { OrderId = Guid.NewGuid(), Text = "111", Status = "9999" }).ErrorCode);
        Assert.Equal(51, Tcp.Ask("GuestCheckIn", new RequestJSON { OrderId = Guid.NewGuid(), Text = "999", Status = "1234" }).ErrorCode);
        // Neither refused check-in was recorded by the service.
        Assert.Empty(loyalty.CheckIns);
    }

    [Fact]
    public void ComoCommandsCheckInSelectAndCheckOutGuestsAndGiveGiftCodes()
    {
        Host.Reset();
        var como = new ComoService();
        como.AddMember("Ann", "+1", "M1", "G1");
        como.AddMember("Bob", "+2", "M2", "G2", "G3");
        var order = Guid.NewGuid();
        // Text carries the phone and Status the member id. Every call goes to the same order, so
        // the guest list builds up across calls.
        ComoPlugin.ComoData Ask(string command, string phone = null, string member = null) =>
            Tcp.Ask(command, new RequestJSON { OrderId = order, Text = phone, Status = member }).Json<ComoPlugin.ComoData>();
        Ask("ComoGuestCheckIn", "+1");
        // A second check-in appends Bob after Ann and does not replace her.
        Assert.Equal(new[] { "Ann", "Bob" }, Ask("ComoGuestCheckIn", "+2").clients.Select(c => c.firstName));
        // Selecting M2 marks Bob as main and Ann as not main.
        Assert.Equal(new[] { false, true }, Ask("ComoGuestSelection", member: "M2").clients.Select(c => c.main));
        // The gift codes of all checked-in members are gathered in check-in order.
        Assert.Equal(new[] { "G1", "G2", "G3" }, Ask("ComoGiftCodes").giftCodes);
        // Checking out M1 removes Ann and leaves Bob as the only guest.
        Assert.Equal("Bob", Ask("ComoGuestCheckOut", member: "M1").clients.Single().firstName);
        // A phone with no member answers 51.
        Assert.Equal(51, Tcp.Ask("ComoGuestCheckIn", new RequestJSON { OrderId = order, Text = "+9" }).ErrorCode);
    }
}
