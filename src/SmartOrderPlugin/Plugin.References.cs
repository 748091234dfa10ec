using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using OrderSyncCore;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Delivery;
using Resto.Front.Api.Data.Organization.Sections;

namespace SmartOrderPlugin
{
    public sealed partial class Plugin
    {
        // _refTime of the last menu build: GetBackupReferences rebuilds the menus when _refTime is later.
        private static DateTime _refsBuilt = DateTime.MinValue;

        /// <summary>
        /// The waiters of each section are the host users with a profile in it. all (start,
        /// settings change) also signs every waiter out; otherwise only the sign-ins of users the
        /// host no longer has are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task GetWaiters(bool all = true)
        {
            try
            {
                var users = PluginContext.Operations.GetUsers();
                foreach (var s in Sections)
                    s.Waiters = users.Where(u => u.Profiles.Any(p => p.Section?.Id == s.SectionId)).ToList();

                lock (waiterCreds) waiterCreds.RemoveAll(c => all || users.All(u => u.Id != c.Waiter?.Id));
                if (all || FixedWaiter != null && users.All(u => u.Id != FixedWaiter.Id))
                {
                    FixedWaiter = null;
                    FixedWaiterCredentials = null;
                    FixedWaiterPIN = "";
                }

                _refTime = DateTime.Now;
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetWaiters Error: " + e.Message + "\n" + e.StackTrace);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes what each Section holds for its menu; no flag (or other) refreshes all of it.
        /// Sizes, scales and tech cards are read from the host by GetReferences itself: for them
        /// the menu rebuild asked for by _refTime (set by the callers) is all there is to do.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetExtReference(bool sizes = false, bool techCards = false, bool removalTypes = false,
            bool discountTypes = false, bool other = false, bool priceCategories = false)
        {
            try
            {
                var all = other || !(sizes || techCards || removalTypes || discountTypes || priceCategories);
                var ops = PluginContext.Operations;
                foreach (var s in Sections)
                {
                    if (all)
                    {
                        s.RestaurantSection = OrderDataExchange.SectionById(s.SectionId);
                        s.Sections = new List<IRestaurantSection> { s.RestaurantSection };
                        ClientElements.GetExtTable(s.RestaurantSection);
                        s.Tables = ClientElements.Tables[s.SectionId];
                        s.Groups = ops.GetProductGroups().Values.Where(g => !g.ExcludedSections.Contains(s.RestaurantSection)).ToList();
                    }
                    if (all || priceCategories) s.PriceCategories = ops.GetPriceCategories().Where(p => !p.IsDeleted).ToList();
                    if (all || discountTypes) s.Discounts = ops.GetDiscountTypes().Where(d => !d.IsDeleted).ToList();
                    if (all || removalTypes) s.RemovalTypes = ops.GetRemovalTypes().ToList();
                }

                if (all || priceCategories) PriceCategoriesRevision++;
                if (all || discountTypes) DiscountsRevision++;
                if (all || removalTypes) RemovalTypesRevision++;
                GetRevisions();
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetExtReference Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>TotalRevision moves whenever any other revision (or a section's menu) moves.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRevisions()
        {
            TotalRevision = unchecked(CopertoRevision + DiscountsRevision + PriceCategoriesRevision + RemovalTypesRevision +
                                      BanquetsRevision + StopListRevision + OptionsRevision + DeliverySettingsRevision +
                                      SousChefRevision + (Sections?.Sum(s => s.MenuRevision) ?? 0));
        }

        /// <summary>The host's active delivery orders, for the delivery package.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetExtDelivery()
        {
            try
            {
                DeliverySystem.Instance.Deliveries = PluginContext.Operations.GetActiveDeliveryOrders().ToList();
                DeliverySystem.Instance.Revision++;
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetExtDelivery Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Nothing in the code says where AB PINs or devices come from; it only seeds "-555" on
        /// every start and settings change. This keeps each PIN and device once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetABPins()
        {
            var pins = ABPins.Cast<object>().Distinct().ToArray();
            var devices = ABDevices.Cast<object>().Distinct().ToArray();
            ABPins.Clear();
            ABPins.AddRange(pins);
            ABDevices.Clear();
            ABDevices.AddRange(devices);
        }

        /// <summary>The front settings sent by GetSettings; OptionsRevision moves only when they change.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ManageOptions()
        {
            var rest = PluginContext.Operations.RestaurantSectionsTimelinesEnabled
                ? PluginContext.Operations.GetSelectedRestaurant()
                : PluginContext.Operations.GetRestaurants()[0];
            var settings = new Settings
            {
                Rest = rest.Name,
                CultureName = culture.Name,
                DisplayRelativeNumberOfModifiers = DisplayRelativeNumberOfModifiers,
                Delivery = DeliverySystem.Instance.IsActive,
                Belgium = BelgianPluginModuleId != 0
            };
            settings.hash = Hash(OrderDataExchange.JsonSerializeObjectMS(settings).ToArray());
            if (settings.hash == FrontSettings.hash)
                return;

            FrontSettings = settings;
            OptionsRevision++;
            GetRevisions();
        }

        /// <summary>
        /// The host's stop lists as remaining amounts (a stopped product has nothing left). update
        /// moves StopListRevision when they changed. Products, groups and menus are part of the
        /// references, so their menus are to be rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRemainingAmounts(bool update, Resto.Front.Api.Data.Common.EntityChangedEventArgs<IProduct> product = null, Guid groupId = default)
        {
            try
            {
                _refTime = DateTime.Now;
                OrderDataExchange.StopList();
                var ids = PluginContext.Operations.GetStopLists()
                    .SelectMany(l => l.Type.Nomenclature.Concat(l.Type.Groups.SelectMany(g => g.Value)))
                    .Select(p => p.Id).Distinct().OrderBy(id => id).ToList();
                if (StopList.Amounts != null && StopList.Amounts.Select(a => a.Id).SequenceEqual(ids))
                    return;

                if (update)
                    StopListRevision++;
                StopList = new RemainingAmounts
                {
                    Revision = StopListRevision,
                    Amounts = ids.Select(id => new RemainingAmount { Id = id }).ToList()
                };
                GetRevisions();
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetRemainingAmounts Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetDeliverySystem(Resto.Front.Api.Data.Common.EntityChangedEventArgs<IDeliverySettings> settings)
        {
            try
            {
                var ds = settings.Entity;
                DeliverySettingsRevision++;
                DeliverySystem.Instance.Settings = new DeliverySettings
                {
                    rev = DeliverySettingsRevision,
                    ServiceType = ds.ServiceType,
                    DefaultDeliveryDuration = ds.DefaultDeliveryDuration,
                    DefaultSelfServiceDeliveryDuration = ds.DefaultSelfServiceDeliveryDuration,
                    DeliveryPaymentTimeOption = ds.DeliveryPaymentTimeOption,
                    DeliveryBillPrintTimeOption = ds.DeliveryBillPrintTimeOption
                };
                GetRevisions();
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetDeliverySystem Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// The periodic refresh: banquets when a reserve changed (GetBanquets), and the zipped
        /// menu of every section when the references changed since the last build.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetBackupReferences()
        {
            if (GetBanquets)
            {
                GetBanquets = false;
                OrderDataExchange.GetReserves(Banquets);
                BanquetsRevision++;
            }

            if (_refTime > _refsBuilt)
            {
                _refsBuilt = _refTime;
                foreach (var s in Sections)
                {
                    try
                    {
                        BuildReferences(s);
                    }
                    catch (Exception e)
                    {
                        Log("SmartOrderPlugin::GetBackupReferences Error building " + s.SectionName + ": " + e.Message + "\n" + e.StackTrace);
                    }
                }
            }

            GetRevisions();
        }

        // GetReferences encodes images with WPF: kept apart so that a failure stays in this call.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BuildReferences(Section s)
        {
            var ms = OrderDataExchange.JsonSerializeObjectMS(new OrderDataExchange().GetReferences(s));
            var hash = Hash(ms.ToArray());
            if (hash == s.Hash)
                return;

            ms.Position = 0;
            s.ProdMsZipped = OrderDataExchange.ZipMS(null, "References.json", ms, false);
            s.Hash = hash;
            s.MenuRevision++;
        }

        private static string Hash(byte[] data)
        {
            using (var md5 = MD5.Create())
                return Convert.ToBase64String(md5.ComputeHash(data));
        }
    }
}
