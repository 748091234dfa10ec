/*
 * Tests how the plug-in's notification handlers and its periodic refresh rebuild section lists,
 * the stop list, waiter sign-ins, banquets, delivery settings and options, and how each revision
 * changes. Start resets the shared static state, calls the private GetSections through reflection
 * and subscribes a new Plugin. After that, each test changes host data, raises a host notification
 * or calls a refresh method directly, and then checks the rebuilt state against the revision
 * values it saved earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using H = HostStub;
using Host = HostStub.Host;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Organization;
using SmartOrderPlugin;
using Xunit;

// Subscription's handlers and the periodic refresh change the state and revisions the TCP commands report.
public class RefreshTests
{
    /// <summary>
    /// Start assigns these fields again on each run, and the Hall helper looks them up to find the
    /// plug-in's section.
    /// </summary>
    static H.Section hall, terrace;

    // The host with two sections, and the plug-in past GetSections and Subscription.
    static Plugin Start()
    {
        Host.Reset();
        hall = new H.Section { Name = "Hall" };
        terrace = new H.Section { Name = "Terrace" };
        Host.Data.Restaurant.Sections.AddRange(new[] { hall, terrace });
        // These static fields keep their values across tests, so each one is reset before the
        // sections are built again.
        Plugin.Sections = null;
        Plugin.waiterCreds.Clear();
        Plugin.StopList = new RemainingAmounts();
        Plugin.Banquets = new List<IReserve>();
        Plugin.GetBanquets = false;
        Plugin.FrontSettings = new Settings();
        // GetSections is private and static, so it is called through reflection with the arguments
        // true and null.
        typeof(Plugin).GetMethod("GetSections", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { true, null });
        var p = new Plugin();
        p.Subscription();
        return p;
    }

    /// <summary>
    /// Finds the plug-in's Section for the host's hall by SectionId; Single throws if the rebuild
    /// left no such section, or more than one.
    /// </summary>
    static SmartOrderPlugin.Section Hall => Plugin.Sections.Single(s => s.SectionId == hall.Id);

    [Fact]
    public void TableChangeRebuildsEverySectionFromTheHost()
    {
        Start();
        var t1 = new H.Table { Name = "1", Section = hall };
        Host.Data.Tables.AddRange(new[] { t1, new H.Table { Name = "2", Section = terrace } });
        // The deleted price category must not show up in any section.
        Host.Data.PriceCategories.AddRange(new[] { new H.PriceCategory { Name = "Happy" }, new H.PriceCategory { Name = "Old", IsDeleted = true } });
        Host.Data.DiscountTypes.Add(new H.DiscountType { Name = "Staff" });
        Host.Data.RemovalTypes.Add(new H.RemovalType { Name = "Spilt" });
        Host.Data.Groups.Add(new H.ProductGroup { Name = "Drinks" });
        // Reads the revisions once, so that total holds the value before the table notification.
        Plugin.GetRevisions();
        var total = Plugin.TotalRevision;

        Host.Notifications.Raise(Host.Notifications.TableChangedSubject, t1);

        Assert.Same(hall, Hall.RestaurantSection);
        Assert.Equal(new[] { t1 }, Hall.Tables);
        Assert.Equal(new[] { "Happy" }, Hall.PriceCategories.Select(c => c.Name));
        Assert.Equal(("Staff", "Spilt", "Drinks"), (Hall.Discounts.Single().Name, Hall.RemovalTypes.Single().Name, Hall.Groups.Single().Name));
        // One table notification raises the total revision by 3.
        Assert.Equal(total + 3, Plugin.TotalRevision);
    }

    [Fact]
    public void EachReferenceNotificationRefreshesOnlyItsOwnList()
    {
        Start();
        Host.Data.Tables.Add(new H.Table { Name = "1", Section = hall });
        var discount = new H.DiscountType { Name = "Staff" };
        Host.Data.DiscountTypes.Add(discount);
        Host.Data.PriceCategories.Add(new H.PriceCategory { Name = "Happy" });
        var (d, p, r) = (Plugin.DiscountsRevision, Plugin.PriceCategoriesRevision, Plugin.RemovalTypesRevision);

        // A discount notification refreshes only the discounts, even though the host also has a
        // table and a price category for the hall.
        Host.Notifications.Raise(Host.Notifications.DiscountTypeChangedSubject, discount);
        Assert.Equal(new[] { discount }, Hall.Discounts);
        Assert.Empty(Hall.PriceCategories);
        Assert.Empty(Hall.Tables);

        Host.Notifications.Raise(Host.Notifications.PriceCategoryChangedSubject, Host.Data.PriceCategories[0]);
        Assert.Single(Hall.PriceCategories);
        Assert.Contains(Host.Notifications.Notified, n => n is PriceCategoriesNotification);
        // The discount and price-category revisions each rise by one, while the removal-type
        // revision stays the same.
        Assert.Equal((d + 1, p + 1, r), (Plugin.DiscountsRevision, Plugin.PriceCategoriesRevision, Plugin.RemovalTypesRevision));
    }

    [Fact]
    public void StopListFollowsTheHostAndMovesItsRevisionOnlyOnChange()
    {
        Start();
        var soup = new H.Product { Name = "Soup" };
        Host.Data.Products.Add(soup);
        Host.Data.StopLists.Add(new H.StopList { Nomenclature = { soup } });
        var revision = Plugin.StopListRevision;

        Host.Notifications.Raise(Host.Notifications.ProductChangedSubject, soup);
        // The product notification and the menu notification both report the same stop list.
        Host.Notifications.Raise(Host.Notifications.MenuChangedSubject, Host.Data.QuickMenu);

        Assert.Equal(soup.Id, Plugin.StopList.Amounts.Single().Id);
        // The stopped product is excluded from the menus of both sections.
        Assert.Equal(new[] { hall, terrace }, soup.ExcludedSections);   // off every section's menu
        // Two notifications with one actual change raise the revision only once.
        Assert.Equal(revision + 1, Plugin.StopListRevision);
        Assert.Equal(Plugin.StopListRevision, Plugin.StopList.Revision);
    }

    [Fact]
    public void UserChangeKeepsTheSignInsOfUsersTheHostStillHas()
    {
        Start();
        var ann = new H.User { Name = "Ann", Profiles = { new H.UserProfile { Section = hall } } };
        Host.Data.Users.AddRange(new[] { ann, new H.User { Name = "Bob", Profiles = { new H.UserProfile { Section = terrace } } } });
        Plugin.waiterCreds.Add(new WaiterCredentials { Waiter = ann, Pin = "1" });
        // This sign-in belongs to a user the host does not have, so the user change drops it.
        Plugin.waiterCreds.Add(new WaiterCredentials { Waiter = new H.User { Name = "Gone" }, Pin = "2" });

        Host.Notifications.Raise(Host.Notifications.UserChangedSubject, ann);

        // Bob's profile is in the terrace section, so only Ann is a waiter in the hall.
        Assert.Equal(new[] { ann }, Hall.Waiters);
        Assert.Equal("1", Plugin.waiterCreds.Single().Pin);
    }

    [Fact]
    public void ReserveChangeLoadsTheBanquetsAtTheNextPeriodicRefresh()
    {
        var p = Start();
        var reserve = new H.Reserve { Status = ReserveStatus.Prepared, IncomingOrderId = Guid.NewGuid() };
        Host.Data.Reserves.Add(reserve);
        var revision = Plugin.BanquetsRevision;

        // The notification itself does not load the banquets; they are loaded by the timer pass
        // that follows it.
        Host.Notifications.Raise(Host.Notifications.ReserveChangedSubject, reserve);
        p.OrdRefsTimer(null, null);

        Assert.Equal(new IReserve[] { reserve }, Plugin.Banquets);
        // After loading, GetBanquets is false again, so the next pass does not load the banquets a
        // second time.
        Assert.Equal((revision + 1, false), (Plugin.BanquetsRevision, Plugin.GetBanquets));
    }

    [Fact]
    public void DeliverySettingsChangeKeepsTheSettingsAndTheActiveDeliveries()
    {
        Start();
        var delivery = new H.DeliveryOrder();
        Host.Data.Orders.Add(delivery);
        var revision = Plugin.DeliverySettingsRevision;

        Host.Notifications.Raise(Host.Notifications.DeliverySettingsChangedSubject, new H.DeliverySettings { ServiceType = DeliverySettingsServiceType.Courier });

        var system = DeliverySystem.Instance;
        // The new settings keep their service type and carry the next delivery-settings revision
        // as rev.
        Assert.Equal((DeliverySettingsServiceType.Courier, revision + 1), (system.Settings.ServiceType, system.Settings.rev));
        Assert.Equal(new[] { delivery }, system.Deliveries);
        // Closing the session empties the list of active deliveries.
        system.OnCloseSession();
        Assert.Empty(system.Deliveries);
    }

    [Fact]
    public void OptionsRevisionMovesOnlyWhenTheFrontSettingsChange()
    {
        Start();
        Plugin.DisplayRelativeNumberOfModifiers = false;
        Plugin.ManageOptions();
        var revision = Plugin.OptionsRevision;
        // Calling it again with no change leaves the revision where it was.
        Plugin.ManageOptions();
        Assert.Equal(revision, Plugin.OptionsRevision);

        Plugin.DisplayRelativeNumberOfModifiers = true;
        Plugin.ManageOptions();
        Assert.Equal((revision + 1, true), (Plugin.OptionsRevision, Plugin.FrontSettings.DisplayRelativeNumberOfModifiers));
        // The static option is set back so that later tests start from false.
        Plugin.DisplayRelativeNumberOfModifiers = false;
    }
}
