/*
 * In-memory record for one restaurant section, not a data contract. It holds the section's
 * identity, menu revision, hash and a stream property, plus the reference lists collected for
 * building its menu. QuickMenu and GetNomenclatureProducts read straight from RestaurantSection,
 * so that property must be set before either is used.
 */
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartOrderPlugin
{
    public class Section
    {
        public IRestaurantSection RestaurantSection { get; set; }
        public string Hash { get; set; }
        public int MenuRevision { get; set; }
        public MemoryStream ProdMsZipped { get; set; }
        public Guid SectionId { get; set; }
        public string SectionName { get; set; }
        public SectionDeliveryType DefaultDeliveryType { get; set; }

        // What the menu of this section is built from (OrderDataExchange.GetReferences).
        public List<IRestaurantSection> Sections { get; set; } = new List<IRestaurantSection>();
        /// <summary>
        /// Every list starts empty, so callers can add to or enumerate them without null checks.
        /// </summary>
        public List<IPriceCategory> PriceCategories { get; set; } = new List<IPriceCategory>();
        public List<IDiscountType> Discounts { get; set; } = new List<IDiscountType>();
        public List<IRemovalType> RemovalTypes { get; set; } = new List<IRemovalType>();
        public List<IUser> Waiters { get; set; } = new List<IUser>();
        public List<ITable> Tables { get; set; } = new List<ITable>();
        public List<IProductGroup> Groups { get; set; } = new List<IProductGroup>();
        public List<ModGroup> Mods { get; set; } = new List<ModGroup>();
        public List<Allergen> Allergens { get; set; } = new List<Allergen>();
        /// <summary>
        /// Evaluated on each access rather than stored.
        /// </summary>
        public IQuickMenu QuickMenu => RestaurantSection.QuickMenu;

        /// <summary>
        /// Forwards the includeHidden flag unchanged; nothing is cached, so each call queries the
        /// section again.
        /// </summary>
        public IReadOnlyList<IProduct> GetNomenclatureProducts(bool includeHidden) => RestaurantSection.GetNomenclatureProducts(includeHidden);
    }
}
