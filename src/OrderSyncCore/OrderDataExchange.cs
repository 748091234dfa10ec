/*
 * Converts data read from the Resto.Front.Api operations service into the plugin's own transfer
 * types, sends some lists as notifications, and serializes results to JSON. GetReferences drives
 * the menu export. It turns a Section into a References object by combining section groups with
 * quick-menu pages (through GetProdInQuickMenu and GetProdInGroup) and then appending full product
 * entries from GetProdInRoot. GetProdTo and GetProdInGroup share a refProducts list and look up
 * each id in it before adding an entry. GetReserves keeps state across calls in the static
 * RsrvRenewTime list and the global property "SmartOrderRenewed", and creates orders for reserves
 * through SetReserve. The remaining static helpers map statuses, codes and client data, and wrap
 * DataContractJsonSerializer with two date formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Media.Imaging;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.Data.Cars;
using Resto.Front.Api.Data.Visits;
using Resto.Front.Api.UI;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.SubjectProviders;
using SmartOrderPlugin;

namespace OrderSyncCore
{
    /// <summary>
    /// Holds little instance state: GetReferences, GetCompoundItemTemplatesTo and GetScalesTo are
    /// instance methods, but the conversion helpers and the reserve handling are static and can be
    /// called without an instance.
    /// </summary>
    class OrderDataExchange
    {
        private List<Tuple<IProduct, List<IProduct>>> modifProds = new List<Tuple<IProduct, List<IProduct>>>();
        /// <summary>
        /// Static, so one list is shared by every instance of the class.
        /// </summary>
        private static List<Tuple<Guid, Guid>> groupMods = new List<Tuple<Guid, Guid>>();
        
        bool startUp = true;
        public static Guid ServiceGuidA = new Guid("1fe6b59f-c888-4022-a66c-b2c61ab5c1b6");
        public static Guid ServiceGuidB = new Guid("00ec6ef2-e23e-47e5-8c74-e248b9a4195a");
        public static Guid ServiceGuidC = new Guid("cb584b2a-9bc7-427b-ab19-b4d4611c890f");
        public static Guid ServiceGuidD = new Guid("da88fa6e-cca5-458e-aa33-1b62a2fc51ae");
        /// <summary>
        /// Filled by GetReserves with one entry per reserve whose preorder time falls after the
        /// stored renewal time and before the server session start. It is static, so entries from
        /// every call and every instance build up in one list. Readonly fixes only the reference,
        /// not the contents.
        /// </summary>
        private static readonly List<RsrvRenewTime> RsrvRenewTime = new List<RsrvRenewTime>();
        /// <summary>
        /// Built once when the type is initialized, by invoking the lambda at once. The format
        /// writes seven fraction digits and an offset. The field is typed as object, so a reader
        /// has to cast it back to DataContractJsonSerializerSettings.
        /// </summary>
        static object jsonQueryDataDTsettings = new Func<DataContractJsonSerializerSettings>(() => {
            var ss = new DataContractJsonSerializerSettings();
            ss.DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ss.fffffffK");
            return ss;
        })();
        /// <summary>
        /// Same construction as the field above, but with three fraction digits, no offset and a
        /// quoted 'T'.
        /// </summary>
        static object jsonQueryDataDTsettingsWithoutT = new Func<DataContractJsonSerializerSettings>(() => {
            var ss = new DataContractJsonSerializerSettings();
            ss.DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fff");
            return ss;
        })();

        /// <summary>
        /// Calls GetRestaurantSections twice, once to test for a match and once to fetch it. It
        /// returns the first section with the given id, or null when no section has it.
        /// </summary>
        public static IRestaurantSection SectionById(Guid id)
        {
            if (PluginContext.Operations.GetRestaurantSections().Any(s => s.Id == id))
                return PluginContext.Operations.GetRestaurantSections().FirstOrDefault(s => s.Id == id);
            return null;
        }
        
        /// <summary>
        /// Walks the group tree and returns true as soon as a product at any depth does not list the
        /// section in ExcludedSections. An empty group gives false, and so does a group whose
        /// products are all excluded from the section.
        /// </summary>
        private static bool GroupHaveProd(dynamic productGroup, dynamic section)
        {
            foreach (var j in productGroup.Children)
            {
                if (j is IProductGroup)
                {
                    if (GroupHaveProd(j, section)) return true;
                }
                else
                {
                    if (!(j as IProduct).ExcludedSections.Contains(section)) return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// For every stop list, adds every restaurant section to the ExcludedSections of each
        /// listed product, each listed group and each product given under that group. Once this has
        /// run, GroupHaveProd, GetProdInGroup and GetProdInQuickMenu treat those items as excluded
        /// everywhere. Sections already in a list are skipped, so running it twice adds no
        /// duplicates and logs nothing new.
        /// </summary>
        public static void StopList()
        {
            // GetStopLists is called once here for the count and again for the loop, so the logged
            // count comes from a separate read.
            PluginContext.Log.Info(PluginContext.Operations.GetStopLists().Count + " stop-lists on current time");
            // Sections are read once and reused for every stop list and item below.
            var sections = PluginContext.Operations.GetRestaurantSections();
            foreach (var l in PluginContext.Operations.GetStopLists())
            {
                foreach (var i in l.Type.Nomenclature)
                {
                    foreach (var s in sections)
                    {
                        if (i.ExcludedSections.Contains(s)) continue;
                        i.ExcludedSections.Add(s);
                        PluginContext.Log.Info(i.Name + " excluded from "+s.Name);
                    }
                }
                // Groups is walked as key/value pairs. The key is the product group and the value
                // is the collection of its products under the stop list. Both the key and each of
                // those products are excluded.
                foreach (var i in l.Type.Groups)
                {
                    foreach (var s in sections)
                    {
                        if (i.Key.ExcludedSections.Contains(s)) continue;
                        i.Key.ExcludedSections.Add(s);
                        PluginContext.Log.Info(i.Key.Name + " excluded from "+s.Name);
                    }
                    foreach (var p in i.Value)
                    {
                        foreach (var s in sections)
                        {
                            if (p.ExcludedSections.Contains(s)) continue;
                            p.ExcludedSections.Add(s);
                            PluginContext.Log.Info(p.Name +" of "+i.Key.Name+" excluded from "+s.Name);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Maps a numeric error code to a Russian message for the same codes that ErrorByCodeEn
        /// handles. Any code not listed gets a generic non-empty text.
        /// </summary>
        public static string ErrorByCodeRu(int code)
        {
            switch (code)
            {
                case 51: return "Неверный данные";
                case 60: return "Не найден товар";
                case 65: return "Не найден банкет";
                case 92: return "Не указан способ оплаты";
                case 136: return "Не найден официант";
                case 137: return "Не найден столик";
                case 152: return "Нельзя добавить к закрытому заказу";
                case 171: return "Нельзя удалить из закрытого заказа";
                case 184: return "Не сделано на кухне";
                default: return "Ошибка";
            }
        }
        
        /// <summary>
        /// Same codes as ErrorByCodeRu, so 137 gives "Table not found". Unlike the Russian version,
        /// an unlisted code gives an empty string.
        /// </summary>
        public static string ErrorByCodeEn(int code)
        {
            switch (code)
            {
                case 51: return "Error in data";
                case 60: return "Product not found";
                case 65: return "Reserve not found";
                case 92: return "Type of payment was not specified";
                case 136: return "Waiter not found";
                case 137: return "Table not found";
                case 152: return "Cannot add to closed order";
                case 171: return "Cannot remove from closed order";
                case 184: return "Not cooked";
                default: return "";
            }
        }
        
        /// <summary>
        /// A positive count gives a colon, the number, " min" and the suffix: 5 with the default
        /// gives ":5 min: ", and 5 with "" gives ":5 min". Zero or a negative count gives "" and
        /// the suffix is dropped.
        /// </summary>
        public static string FormatMinutes(int minutes, string suffix = ": ")
        {
            return minutes > 0 ? ":"+minutes.ToString()+" min"+suffix : "";
        }
        
        /// <summary>
        /// Builds the reference set for one section. Simple lookups go in id-to-name entries. Each
        /// section group is added twice, once as a Group with its filtered child ids and once as a
        /// Product marked IsGroup. Quick-menu pages become extra groups, and ids shown on a page
        /// are taken out of the section groups. The full product entries come from GetProdInRoot.
        /// </summary>
        public References GetReferences(Section section)
        {
            var refs = new References();
            // Tables use ToString for their name, while waiters use DisplayName and the other
            // lookups use Name.
            foreach (var j in section.Sections) refs.Sections.Add(j.Id, j.Name);
            foreach (var j in section.PriceCategories) refs.PriceCategories.Add(j.Id, j.Name);
            foreach (var j in section.Discounts) refs.Discounts.Add(j.Id, j.Name);
            foreach (var j in section.RemovalTypes) refs.RemovalTypes.Add(j.Id, j.Name);
            foreach (var j in section.Waiters) refs.Waiters.Add(j.Id, j.DisplayName);
            foreach (var j in section.Tables) refs.Tables.Add(j.Id, j.ToString());
            // groups collects Group entries. products collects the IsGroup product entries for
            // groups and is appended to refs.Products at the end.
            var groups = new List<Group>();
            var products = new List<Product>();
            foreach (var j in section.Groups)
            {
                // A group image is encoded to PNG into a byte array. A group without an image gets
                // an entry with no Image set.
                if (j.Image.Image != null)
                {
                    BitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(j.Image.Image));
                    using (var ms = new MemoryStream())
                    {
                        encoder.Save(ms);
                        // This entry lists every direct child id, excluded products included, with
                        // Price 0. The Group entry built next filters its children by section
                        // instead.
                        products.Add(new Product {
                            Id = j.Id,
                            IsGroup = true,
                            Name = j.ToString(),
                            Children = j.Children.Select(x => x.Id).ToList(),
                            Price = 0,
                            Image = ms.ToArray()
                        });
                    }
                }
                else
                {
                    products.Add(new Product {
                        Id = j.Id,
                        IsGroup = true,
                        Name = j.ToString(),
                        Children = j.Children.Select(x => x.Id).ToList(),
                        Price = 0
                    });
                }
                // When every product under the group is excluded from the section, Children keeps
                // only the non-product child ids. When some product is not excluded, Children
                // comes from the quick menu instead if the group name matches the quick-menu name,
                // and from a walk of the group otherwise.
                groups.Add(new Group {
                    Id = j.Id,
                    Name = j.ToString(),
                    Children = !GroupHaveProd(j, section.RestaurantSection)
                        ? j.Children.Where(x => !(x is IProduct)).Select(x => x.Id).ToList()
                        : (
                            j.Name == section.QuickMenu.Name
                            ? GetProdInQuickMenu(section.Mods, section.RestaurantSection, section.Allergens).Children
                            : GetProdInGroup(new List<Group>(), new List<Product>(), section.Mods, j, section.RestaurantSection, section.Allergens).Children
                        )
                });
            }
            // Collects one Group per quick-menu page. Each gets a new Guid on every call, so page
            // group ids differ between exports.
            var r = new List<Group>();
            // Each page keeps the ids of the quick menu that its own items hold.
            var menu = GetProdInQuickMenu(section.Mods, section.RestaurantSection, section.Allergens).Children;
            // A page counts only when at least one of its items is not a default filler. An item
            // matches an id through its product, through its scale's product, or through its group
            // item's product group. Children keep the order of menu, not the order of the page.
            foreach (var j in section.QuickMenu.Pages)
                if (j.Children.Count(x => !x.IsDefaultFiller) > 0)
                    r.Add(new Group {
                        Id = Guid.NewGuid(),
                        Name = j.Name,
                        Children = menu.Where(id => j.Children.Any(x => ((x as IQuickMenuProductItem)?.Product ?? (x as IQuickMenuProductItem)?.ProductScale?.Product ?? (IProductNode)(x as IQuickMenuGroupItem)?.ProductGroup)?.Id == id)).ToList()
                    }
                    );
            // Pages are ordered by the SortIndex of the first quick-menu page with the same name,
            // and 0 is used when no page matches. Every id a page holds is removed from the
            // section groups, so an item shown on a page is not also listed under a section group.
            foreach (var re in r.OrderBy(x => PluginContext.Operations.GetQuickMenu().Pages.Where(y => y.Name == x.Name).Select(y => y.SortIndex).FirstOrDefault()))
            {foreach (var prod in re.Children)
            {foreach (var group in groups)
            {if (group.Children.Contains(prod)) group.Children.Remove(prod);}}}
            // Page groups go after the section groups, so they come last in refs.Groups.
            groups.AddRange(r);
            // Full product entries are appended to refs.Products here, before the IsGroup entries
            // added two lines below. GetProdInRoot does not check for ids that are already
            // present.
            GetProdInRoot(refs, section.Mods, section.RestaurantSection, section.GetNomenclatureProducts(false), section.Allergens);
            // Replaces whatever Groups the new References held with the list built above.
            refs.Groups = groups;
            refs.Products.AddRange(products);
            return refs;
        }
        
        /// <summary>
        /// Works in one of two modes. When no page holds a group item, it returns a flat list of
        /// product ids taken from product items. Otherwise it returns the ids of the product groups
        /// placed on pages. The returned Group gets a new Guid on each call and takes its name from
        /// the section's quick menu.
        /// </summary>
        private Group GetProdInQuickMenu(List<ModGroup> mods, IRestaurantSection section, List<Allergen> allergens)
        {
            PluginContext.Log.Debug(PluginContext.Operations.GetQuickMenu().Pages.Count.ToString() + " quick menu pages");
            // Group items on any page switch to the group mode further down.
            if (!PluginContext.Operations.GetQuickMenu().Pages.Any(x => x.Children.Any(y => (y is IQuickMenuGroupItem))))
            {
                var dr = new Group {
                    Id = Guid.NewGuid(),
                    Name = section.QuickMenu.Name,
                    Children = new List<Guid>()
                };
                // Pages are ordered by the caption of their lowest-SortIndex item. A page with no
                // items gets a null key, and the default string comparer sorts null first.
                foreach (var page in PluginContext.Operations.GetQuickMenu().Pages.OrderBy(x => x.Children.OrderBy(y => y.SortIndex).Select(z => z.Caption).FirstOrDefault()))
                {
                    // Filler pages, for both normal and self-service, contribute nothing.
                    if (page.IsDefaultFiller || page.IsDefaultSelfServiceFiller) continue;
                    // An item is kept when it is editable and has either no commands, or a command
                    // whose inner list is empty or holds a Host-bound command. Kept items are
                    // taken in SortIndex order.
                    foreach (var item in page.Children.Where(item => item.IsEditable && (!item.Commands.Any() || item.Commands.Any(c => c.Commands.Count == 0 || c.Commands.Any(cc => cc.CommandType == CommandTypeBinding.Host)))).OrderBy(z => z.SortIndex))
                    {
                        // Only product items are used in this mode. An item with neither a product
                        // nor a scale is skipped on the next line.
                        if (!(item is IQuickMenuProductItem)) continue;
                        if ((item as IQuickMenuProductItem).ProductScale is null && (item as IQuickMenuProductItem).Product is null) continue;
                        // The check uses the scale's product when a scale is set, and the item's
                        // own product otherwise. The log line below picks the item's own product
                        // first when both are set.
                        if (!section.ProductPriceCategories.ContainsKey(((item as IQuickMenuProductItem).ProductScale == null ? (item as IQuickMenuProductItem).Product : (item as IQuickMenuProductItem).ProductScale.Product)))
                        {
                            PluginContext.Log.Debug(((item as IQuickMenuProductItem).Product ?? (item as IQuickMenuProductItem).ProductScale.Product).Name+" removed from quick menu (section price category "+section.Name+")");
                            continue;
                        }
                        // An entry with an empty price-category collection is treated like a
                        // missing entry.
                        if (section.ProductPriceCategories[((item as IQuickMenuProductItem).ProductScale == null ? (item as IQuickMenuProductItem).Product : (item as IQuickMenuProductItem).ProductScale.Product)].Count == 0)
                        {
                            PluginContext.Log.Debug(((item as IQuickMenuProductItem).Product ?? (item as IQuickMenuProductItem).ProductScale.Product).Name+" removed from quick menu (0 price categories)");
                            continue;
                        }
                        // Only plain product items are checked for the modifier type. A scale item
                        // whose product is a modifier still passes.
                        if ((item as IQuickMenuProductItem).ProductScale is null && (item as IQuickMenuProductItem).Product.ProductType == ProductType.MODIFIER) continue;
                        // Each product id is added once, even when it sits on several pages. A scale
                        // item with no product of its own adds its scale's product.
                        if (!dr.Children.Contains(((item as IQuickMenuProductItem).Product ?? (item as IQuickMenuProductItem).ProductScale.Product).Id))
                            dr.Children.Add(((item as IQuickMenuProductItem).Product ?? (item as IQuickMenuProductItem).ProductScale.Product).Id);
                    }
                }
                // Products end up in page order and then item SortIndex order, each id once.
                return dr;
            }
            var result = new Group {
                Id = Guid.NewGuid(),
                Name = section.QuickMenu.Name,
                Children = new List<Guid>()
            };
            // In group mode pages are ordered by their own SortIndex, not by item caption as in
            // the product mode above.
            foreach (var group in PluginContext.Operations.GetQuickMenu().Pages.OrderBy(g => g.SortIndex))
            {
                PluginContext.Log.Debug(group.Caption + " -- group in quick menu ["+section.Name+"]");
                if (group.IsDefaultFiller || group.IsDefaultSelfServiceFiller) continue;
                foreach (var item in @group.Children.Where(item => item.IsEditable && (!item.Commands.Any() || item.Commands.Any(c => c.Commands.Count == 0 || c.Commands.Any(cc => cc.CommandType == CommandTypeBinding.Host)))).OrderBy(x => x.SortIndex))
                {
                    // Only group items count in this mode, and product items are skipped.
                    if ((item as IQuickMenuGroupItem) is null) continue;
                    if ((item as IQuickMenuGroupItem).ProductGroup is null) {PluginContext.Log.Debug(item.Caption+" -- product group is null"); continue;}
                    if ((item as IQuickMenuGroupItem).IsDefaultFiller) continue;
                    PluginContext.Log.Debug(" - "+item.Caption+" -- group item -- "+(item as IQuickMenuGroupItem).ProductGroup.Name+" of "+(item as IQuickMenuGroupItem).ProductGroup.Parent?.Name);
                    var prodGroup = (item as IQuickMenuGroupItem).ProductGroup;
                    if (prodGroup != null)
                    {
                        // The group id is added before its children are checked and is not checked
                        // for duplicates, so a group placed on two items appears twice.
                        result.Children.Add(prodGroup.Id);
                        foreach (var p in prodGroup.Children.OrderBy(p => p.SortIndex))
                        {
                            if (p as IProductGroup != null)
                            {
                                // A subgroup is skipped when GroupHaveProd finds no product under
                                // it that is still shown in the section.
                                if (!GroupHaveProd(p, section)) continue;
                            }
                            else
                            {
                                if ((p as IProduct).ExcludedSections.Contains(section)) {PluginContext.Log.Debug((p as IProduct).Name+" excluded from section "+section.Name); continue;}
                                // A product with no entry in the section's price categories is skipped too.
                                if (!section.ProductPriceCategories.ContainsKey((p as IProduct)) || section.ProductPriceCategories[(p as IProduct)].Count == 0) {PluginContext.Log.Debug((p as IProduct).Name+" removed from quick menu (0 price categories)"); continue;}
                                section.FindQuickMenuItem((p as IProduct));
                            }
                        }
                    }
                }
            }
            // Logs each collected id at debug level. The list itself is returned unchanged.
            foreach (var r in result.Children)
            {PluginContext.Log.Debug(" - "+r.ToString());}
            return result;
        }
        
        /// <summary>
        /// Converts every compound item template. Mandatory and optional component groups are built
        /// the same way, with components ordered by their product's SortIndex, or by their group's
        /// when there is no product. A component product goes through GetProdTo, priced for
        /// priceCategory and cached in refs.Products. A component group goes through
        /// GetProdInGroup, with the section taken from the first entry in refs.Sections.
        /// </summary>
        private List<CompoundItemTemplate> GetCompoundItemTemplatesTo(References refs, List<ModGroup> mods, List<Allergen> allergens, IPriceCategory priceCategory)
        {
            var CompoundItemTemplates = new List<CompoundItemTemplate>();
            var CompoundGroupsTemplates = new List<CompoundItemTemplate>();
            foreach (var cit in PluginContext.Operations.GetCompoundItemTemplates())
            {
                var r = new CompoundItemTemplate()
                {
                    Id = cit.Id,
                    Name = cit.Name,
                    SortIndex = cit.SortIndex,
                    MandatoryComponentsGroups = new List<CompoundComponentsGroup>()
                };
                foreach (var mandComp in cit.MandatoryComponentsGroups)
                {
                    var re = new CompoundComponentsGroup
                    {
                        IsMandatory = mandComp.IsMandatory,
                        Components = new List<Component>()
                    };
                    // A component without a product is read through ProductGroup, both for sorting
                    // and for its id.
                    foreach (var comp in mandComp.Components.OrderBy(x => x.Product != null ? x.Product.SortIndex : x.ProductGroup.SortIndex))
                    {
                        var rr = new Component
                        {
                            Id = comp.Product != null ? comp.Product.Id : comp.ProductGroup.Id,
                            Product = comp.Product != null ? GetProdTo(refs.Groups, refs.Products, mods, comp.Product, allergens, priceCategory) : GetProdInGroup(refs.Groups, refs.Products, mods, comp.ProductGroup, SectionById(refs.Sections.FirstOrDefault().Key), allergens),
                            ModifierProduct = comp.ModifierProduct != null ? GetProdTo(refs.Groups, refs.Products, mods, comp.ModifierProduct, allergens, priceCategory) : null,
                            DefaultAmount = comp.DefaultAmount,
                            AmountIncrement = comp.AmountIncrement,
                            DefaultAmountIncrementsCount = comp.DefaultAmountIncrementsCount,
                            LimitAmount = comp.LimitAmount,
                            AmountLimit = comp.AmountLimit,
                            Amount = comp.Amount,
                            AmountIncrementsCount = comp.AmountIncrementsCount
                        };
                        re.Components.Add(rr);
                    }
                    r.MandatoryComponentsGroups.Add(re);
                }
                r.OptionalComponentsGroups = new List<CompoundComponentsGroup>();
                // The optional groups are built exactly as the mandatory groups above.
                foreach (var mandComp in cit.OptionalComponentsGroups)
                {
                    var re = new CompoundComponentsGroup
                    {
                        IsMandatory = mandComp.IsMandatory,
                        Components = new List<Component>()
                    };
                    foreach (var comp in mandComp.Components.OrderBy(x => x.Product != null ? x.Product.SortIndex : x.ProductGroup.SortIndex))
                    {
                        var rr = new Component
                        {
                            Id = comp.Product != null ? comp.Product.Id : comp.ProductGroup.Id,
                            Product = comp.Product != null ? GetProdTo(refs.Groups, refs.Products, mods, comp.Product, allergens, priceCategory) : GetProdInGroup(refs.Groups, refs.Products, mods, comp.ProductGroup, SectionById(refs.Sections.FirstOrDefault().Key), allergens),
                            ModifierProduct = comp.ModifierProduct != null ? GetProdTo(refs.Groups, refs.Products, mods, comp.ModifierProduct, allergens, priceCategory) : null,
                            DefaultAmount = comp.DefaultAmount,
                            AmountIncrement = comp.AmountIncrement,
                            DefaultAmountIncrementsCount = comp.DefaultAmountIncrementsCount,
                            LimitAmount = comp.LimitAmount,
                            AmountLimit = comp.AmountLimit,
                            Amount = comp.Amount,
                            AmountIncrementsCount = comp.AmountIncrementsCount
                        };
                        re.Components.Add(rr);
                    }
                    r.OptionalComponentsGroups.Add(re);
                }
                // Templates without a category go in the first list, and templates with a category
                // go in the second.
                if (cit.Category == null)
                    CompoundItemTemplates.Add(r);
                else
                    CompoundGroupsTemplates.Add(r);
            }
            // Only the templates without a category are sorted by SortIndex. Those with a category
            // keep the source order and come after them.
            CompoundItemTemplates = CompoundItemTemplates.OrderBy(x => x.SortIndex).ToList();
            CompoundItemTemplates.AddRange(CompoundGroupsTemplates);
            return CompoundItemTemplates;
        }
        
        /// <summary>
        /// Looks for groups in refGroups that list modId among their children. When modId has no
        /// product entry yet, ProcessModProducts is given the found group's id and leaves it as it is.
        /// Otherwise the modifier product's Group is set to that group's product entry and then,
        /// through ProcessModProducts, to the entry for groupId.
        /// </summary>
        private static void ProcessModGroups(IEnumerable<Group> refGroups, List<Product> refProducts, Guid groupId, Guid modId)
        {
            foreach (var modGroup in refGroups.Where(g => g.Children.Contains(modId)))
            {
                if (!refProducts.Exists(p => p.Id == modId))
                    ProcessModProducts(refProducts, modGroup.Id, modId);
                else
                {
                    refProducts.FirstOrDefault(p => p.Id == modId).Group = refProducts.FirstOrDefault(p => p.Id == modGroup.Id);
                    ProcessModProducts(refProducts, groupId, modId);
                }
            }
        }

        /// <summary>
        /// Points the modId entry's Group at the entry whose id is groupId. When no entry has
        /// groupId, FirstOrDefault gives null and Group is cleared. When there is no modId entry,
        /// nothing changes.
        /// </summary>
        private static void ProcessModProducts(List<Product> refProducts, Guid groupId, Guid modId)
        {
            if (!refProducts.Exists(p => p.Id == modId))
                return;
            refProducts.FirstOrDefault(p => p.Id == modId).Group = refProducts.FirstOrDefault(p => p.Id == groupId);
        }
        
        /// <summary>
        /// Returns every scale from GetProductsScales(false) with its sizes copied. Each scale's
        /// product comes from GetProdTo with new empty lists, so it is not cached, and it gets no
        /// mods, parents or allergens. Its price still follows priceCategory.
        /// </summary>
        private List<ProductScale> GetScalesTo(IPriceCategory priceCategory)
        {
            List<ProductScale> list = new List<ProductScale>();
            foreach (IProductScale productScale in PluginContext.Operations.GetProductsScales(false))
            {
                Product product = this.GetProdTo(new List<Group>(), new List<Product>(), new List<ModGroup>(), productScale.Product, new List<Allergen>(), priceCategory);
                if (product != null)
                {
                    ProductScale item = new ProductScale
                    {
                        Id = productScale.Id,
                        Name = productScale.Name,
                        Product = product
                    };
                    foreach (IProductSize productSize in productScale.Sizes)
                    {
                        ProductSize item2 = new ProductSize
                        {
                            Id = productSize.Id,
                            IsDefault = productSize.IsDefault,
                            Multiplier = productSize.Multiplier,
                            Name = productSize.Name,
                            PortionCode = productSize.PortionCode,
                            PortionName = productSize.PortionName,
                            Price = productSize.Price
                        };
                        item.Sizes.Add(item2);
                    }
                    list.Add(item);
                }
            }
            return list;
        }
        
        /// <summary>
        /// Returns colors as uppercase RRGGBBAA with no '#'. For example, R=255, G=0, B=16, A=128
        /// gives "FF001080". A null color returns "#00FFFFFF", which has a '#' and a different
        /// layout.
        /// </summary>
        private string ColorToHex(Color? a)
        {
            if (a == null)
                return "#00FFFFFF";
            var A = a.Value.A;
            var R = a.Value.R;
            var G = a.Value.G;
            var B = a.Value.B;
            return
                (R > 0 ? Convert.ToString(R, 16).ToUpper().PadLeft(2, '0') : "00") +
                (G > 0 ? Convert.ToString(G, 16).ToUpper().PadLeft(2, '0') : "00") +
                (B > 0 ? Convert.ToString(B, 16).ToUpper().PadLeft(2, '0') : "00") +
                (A > 0 ? Convert.ToString(A, 16).ToUpper().PadLeft(2, '0') : "00");
        }
        
        /// <summary>
        /// Returns the cached entry when refProducts already holds the id, even if it was priced
        /// for another category. Otherwise it builds a full entry and adds it to refProducts. With
        /// DefaultPrice 100 and prices A=120 and B=0: category A gives 120, B gives 0 because its
        /// row exists, and a category with no row gives 100. Prices keeps only A. Modifiers and a
        /// null category always get DefaultPrice.
        /// </summary>
        private Product GetProdTo(List<Group> refGroups, List<Product> refProducts, List<ModGroup> mods, IProduct product, List<Allergen> allergens, IPriceCategory priceCategory)
        {
            if (refProducts.Exists(p => p.Id == product.Id)) return refProducts.Find(p => p.Id == product.Id);
            var p = new Product {
                Id = product.Id,
                Name = product.Name,
                DefaultPrice = product.DefaultPrice,
                Price = product.ProductType != ProductType.MODIFIER && priceCategory != null ? product.Prices.FirstOrDefault(x => x.PriceCategoryId == priceCategory.Id)?.Price ?? product.DefaultPrice : product.DefaultPrice,
                Prices = product.ProductType != ProductType.MODIFIER && product.Prices.Count > 0 ? product.Prices.Where(x => x.Price != 0).Select(x => new ProductPrice { Id = x.Id, Price = x.Price }).ToList() : new List<ProductPrice>(),
                IsHidden = product.IsHidden,
                IsDeleted = product.IsDeleted,
                SortIndex = product.SortIndex,
                ProductType = (ProductType2)product.ProductType,
                Type = (ProductType2)product.ProductType,
                DoNotPrintInCooking = product.DoNotPrintInCooking,
                MeasureUnit = product.MeasureUnit,
                AccountingCategory = product.AccountingCategory == null ? null : new AccountingCategory {
                    Id = product.AccountingCategory.Id,
                    Name = product.AccountingCategory.Name
                },
                ProductCategory = new ProductCategory {
                    Id = product.Category.Id,
                    Name = product.Category.Name
                },
                OrderItemType = (OrderItemType)product.OrderItemType,
                SortIndexInMenu = product.SortIndexInMenu,
                SortIndexInCategory = product.SortIndexInCategory,
                DefaultIncrement = product.DefaultIncrement,
                DefaultGramsAmount = product.DefaultGramsAmount,
                GramsAmountIncrement = product.GramsAmountIncrement,
                LimitClientGramsAmount = product.LimitClientGramsAmount,
                ClientGramsAmountLimit = product.ClientGramsAmountLimit,
                IncrementStep = product.IncrementStep,
                CountInCompoundPortions = product.CountInCompoundPortions,
                StopModeInLowBalance = (StopListMode)product.StopModeInLowBalance
            };
            // The accounting group name is stored under the accounting category's id. This step
            // runs only when both the category and its group are set.
            if (product.AccountingCategory != null && product.AccountingCategory.Group != null)
                p.AccountingCategory.Groups.Add(product.AccountingCategory.Id, product.AccountingCategory.Group.Name);
            // The product image, when present, is stored as PNG bytes.
            if (product.Image.Image != null)
            {BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(product.Image.Image));
                using (var ms = new MemoryStream())
                {encoder.Save(ms);
                    p.Image = ms.ToArray();
                }}
            // Mods, Parents and Allergens collect the ids of every modifier group, known group and
            // allergen that lists this product. Only groups already in refGroups at this moment
            // are found as parents.
            foreach (var modGroup in mods.Where(g => g.Children.Contains(product.Id)))
                p.Mods.Add(modGroup.Id);
            foreach (var group in refGroups.Where(g => g.Children.Contains(product.Id)))
                p.Parents.Add(group.Id);
            foreach (var allergen in allergens.Where(a => a.Products.Contains(product.Id)))
                p.Allergens.Add(allergen.Id);
            // Caching the entry here makes later calls with the same id return this same object.
            refProducts.Add(p);
            return p;
        }
        
        /// <summary>
        /// Builds a group from prodGroup's children. A child already in refProducts is only
        /// referenced. A subgroup is recursed into and added to refGroups, but only when some
        /// product beneath it does not list the section in ExcludedSections. Products excluded from the
        /// section are skipped. Other products are added in a short form that carries only id,
        /// name, prices, mods, parents and allergens.
        /// </summary>
        private Group GetProdInGroup(List<Group> refGroups, List<Product> refProducts, List<ModGroup> mods, IProductGroup prodGroup, IRestaurantSection section, List<Allergen> allergens)
        {
            var result = new Group {
                Id = prodGroup.Id,
                IsQuickMenuGroup = false,
                Name = prodGroup.Name,
                Children = new List<Guid>()
            };
            foreach (var prod in prodGroup.Children)
            {
                // A child already known is only referenced, whether it was added by GetProdTo, by
                // GetProdInRoot or by an earlier walk. A subgroup whose id is in refProducts is
                // also treated this way and is not walked.
                if (refProducts.Exists(p => p.Id == prod.Id))
                {
                    result.Children.Add(prod.Id);
                    continue;
                }
                if (prod as IProductGroup != null)
                {
                    if (!GroupHaveProd(prod as IProductGroup, section)) continue;
                    // The recursive call adds deeper groups to refGroups before returning. As a
                    // result nested groups come before their parents, which the caller adds.
                    refGroups.Add(GetProdInGroup(refGroups, refProducts, mods, prod as IProductGroup, section, allergens));
                    result.Children.Add(prod.Id);
                    continue;
                }
                var product = prod as IProduct;
                if (product.ExcludedSections.Contains(section)) continue;
                result.Children.Add(product.Id);
                // The short entry's price is the first price row, whatever its category. For
                // example, rows 80 and 90 give 80, and no rows give DefaultPrice. Modifiers take
                // DefaultPrice.
                refProducts.Add(new Product {
                    Id = product.Id,
                    Name = product.Name,
                    DefaultPrice = product.DefaultPrice,
                    Price = product.ProductType != ProductType.MODIFIER ? product.Prices.FirstOrDefault()?.Price ?? product.DefaultPrice : product.DefaultPrice,
                    Mods = mods.Where(g => g.Children.Contains(product.Id)).Select(g => g.Id).ToList(),
                    Parents = new List<Guid> { prodGroup.Id },
                    Allergens = allergens.Where(a => a.Products.Contains(product.Id)).Select(a => a.Id).ToList()
                });
            }
            return result;
        }
        
        /// <summary>
        /// Adds one full entry per product to refs.Products without checking for existing ids. Each
        /// product's price category comes from GetProductPriceCategoryForCurrentVisit, so the price
        /// follows the current visit. Parents are not filled here.
        /// </summary>
        private void GetProdInRoot(References refs, List<ModGroup> mods, IRestaurantSection section, System.Collections.Generic.IReadOnlyList<IProduct> products, List<Allergen> allergens)
        {
            foreach (var product in products)
            {
                var priceCategory = PluginContext.Operations.GetProductPriceCategoryForCurrentVisit(product);
                var p = new Product {
                    Id = product.Id,
                    Name = product.Name,
                    DefaultPrice = product.DefaultPrice,
                    Price = product.ProductType != ProductType.MODIFIER && priceCategory != null ? product.Prices.FirstOrDefault(x => x.PriceCategoryId == priceCategory.Id)?.Price ?? product.DefaultPrice : product.DefaultPrice,
                    Prices = product.ProductType != ProductType.MODIFIER && product.Prices.Count > 0 ? product.Prices.Where(x => x.Price != 0).Select(x => new ProductPrice { Id = x.Id, Price = x.Price }).ToList() : new List<ProductPrice>(),
                    DefaultIncrement = product.DefaultIncrement,
                    DefaultGramsAmount = product.DefaultGramsAmount,
                    GramsAmountIncrement = product.GramsAmountIncrement,
                    LimitClientGramsAmount = product.LimitClientGramsAmount,
                    ClientGramsAmountLimit = product.ClientGramsAmountLimit,
                    IsHidden = product.IsHidden,
                    IsDeleted = product.IsDeleted,
                    SortIndex = product.SortIndex,
                    ProductType = (ProductType2)product.ProductType,
                    Type = (ProductType2)product.ProductType,
                    DoNotPrintInCooking = product.DoNotPrintInCooking,
                    MeasureUnit = product.MeasureUnit,
                    AccountingCategory = product.AccountingCategory == null ? null : new AccountingCategory {
                        Id = product.AccountingCategory.Id,
                        Name = product.AccountingCategory.Name
                    },
                    ProductCategory = new ProductCategory {
                        Id = product.Category.Id,
                        Name = product.Category.Name
                    },
                    OrderItemType = (OrderItemType)product.OrderItemType,
                    SortIndexInMenu = product.SortIndexInMenu,
                    SortIndexInCategory = product.SortIndexInCategory,
                    IncrementStep = product.IncrementStep,
                    CountInCompoundPortions = product.CountInCompoundPortions,
                    StopModeInLowBalance = (StopListMode)product.StopModeInLowBalance,
                    Mods = mods.Where(g => g.Children.Contains(product.Id)).Select(g => g.Id).ToList(),
                    Allergens = allergens.Where(a => a.Products.Contains(product.Id)).Select(a => a.Id).ToList()
                };
                if (product.AccountingCategory != null && product.AccountingCategory.Group != null)
                    p.AccountingCategory.Groups.Add(product.AccountingCategory.Id, product.AccountingCategory.Group.Name);
                if (product.Image.Image != null)
                {BitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(product.Image.Image));
                    using (var ms = new MemoryStream())
                    {encoder.Save(ms);
                        p.Image = ms.ToArray();
                    }}
                refs.Products.Add(p);
            }
        }
        
        /// <summary>
        /// Converts each client in order, and entries for which GetClientElement returns null are
        /// left out.
        /// </summary>
        public static List<ClientElement> GetClientElements(List<IClient> clients, bool withAddress)
        {
            var list = new List<ClientElement>();
            foreach (var client in clients)
            {
                var clientElem = GetClientElement(client);
                if (clientElem != null) list.Add(clientElem);
            }
            return list;
        }

        /// <summary>
        /// Bound at runtime, so client must expose Id, Name, Phones, Emails and Addresses.
        /// PhoneType holds the runtime type name of each phone object. An address with no street
        /// gets a null Street through GetStreet.
        /// </summary>
        public static ClientElement GetClientElement(dynamic client)
        {
            if (client == null) return null;
            return new ClientElement {
                Id = client.Id,
                Name = client.Name,
                Phones = ((IEnumerable<IPhone>)client.Phones).Select(p => new Phone { Id = p.Id, PhoneNumber = p.PhoneNumber, PhoneType = p.GetType().ToString() }).ToList(),
                Emails = ((IEnumerable<IEmail>)client.Emails).Select(e => new Email { Id = e.Id, Address = e.Address }).ToList(),
                Addresses = ((IEnumerable<IAddress>)client.Addresses).Select(a => new Address { Id = a.Id, Street = GetStreet(a.Street), House = a.House, Building = a.Building, Room = a.Room, Comment = a.Comment }).ToList()
            };
        }
        
        public static User GetUser(dynamic user)
        {
            if (user == null) return null;
            return new User {
                Id = user.Id,
                Name = user.Name
            };
        }
        
        /// <summary>
        /// Unlike the address mapping in GetClientElement, no Comment is copied here.
        /// </summary>
        public static Address GetAddress(dynamic address)
        {
            if (address == null) return null;
            var result = new Address
            {
                Id = address.Id,
                Street = GetStreet(address.Street),
                Building = address.Building,
                House = address.House,
                Room = address.Room
            };
            return result;
        }
        
        public static Street GetStreet(dynamic street)
        {
            if (street == null) return null;
            var result = new Street
            {
                Id = street.Id,
                Name = street.Name,
                District = street.District,
                City = street.City,
                Country = street.Country
            };
            return result;
        }
        
        /// <summary>
        /// Returns the first client with the id, or null when none has it.
        /// </summary>
        public static IClient FindClient(Guid id, IEnumerable<IClient> clients)
        {
            return clients.FirstOrDefault(x => x.Id == id);
        }
        
        /// <summary>
        /// Appends to the passed list every client from the operations service whose Id it does not
        /// already hold.
        /// </summary>
        public static void GetClients(List<IClient> clients)
        {
            foreach (var client in PluginContext.Operations.GetClients().Where(c => !clients.Exists(x => x.Id == c.Id)))
            {
                clients.Add(client);
            }
        }
        
        /// <summary>
        /// Converts every discount type, including deleted ones, with price-category ids written as
        /// strings, and sends them in one notification. A null list sends nothing, and an empty
        /// list sends an empty array.
        /// </summary>
        public static void GetDiscounts()
        {
            var listDiscountTypes = PluginContext.Operations.GetDiscountTypes();
            if (listDiscountTypes != null)
            {
                PluginContext.Notifications.Notify(new DiscountsNotification
                {
                    Discounts = (from r in listDiscountTypes
                                 select new SmartOrderPlugin.Discount
                                 {
                                     Id = r.Id,
                                     Name = r.Name,
                                     Fixed = r.Fixed,
                                     IsDeleted = r.IsDeleted,
                                     MinSum = r.MinSum,
                                     Percent = r.Percent,
                                     PriceCategories = (from x in r.PriceCategories
                                                        select x.Id.ToString()).ToArray<string>()
                                 }).ToArray<SmartOrderPlugin.Discount>()
                });
            }
        }

        /// <summary>
        /// Deleted price categories are left out of the notification.
        /// </summary>
        public static void GetPriceCategories()
        {
            var pc = new List<PriceCategory>();
            foreach (var j in PluginContext.Operations.GetPriceCategories().Where(j => !j.IsDeleted))
            {pc.Add(new PriceCategory { Id = j.Id, Name = j.Name });}
            PluginContext.Notifications.Notify(new PriceCategoriesNotification {PriceCategories = pc});
        }
       
        /// <summary>
        /// Every removal type is sent, with no deleted filter.
        /// </summary>
        public static void GetRemovalTypes()
        {
            var rt = new List<RemovalType>();
            var removalTypes = PluginContext.Operations.GetRemovalTypes();
            foreach (var j in removalTypes) {rt.Add(new RemovalType { Id = j.Id, Name = j.Name });}
            PluginContext.Notifications.Notify(new RemovalTypesNotification { RemovalTypes = rt });
        }
        
        /// <summary>
        /// Writes one zip entry named newfilename and copies ms into it from that stream's current
        /// position. leaveOpen keeps zipms usable after the archive is disposed, which writes the
        /// central directory. The returned stream is positioned at its end, so it must be rewound
        /// before it is read.
        /// </summary>
        public static MemoryStream ZipMS(dynamic filename, dynamic newfilename, dynamic ms, bool saveFile)
        {
            var zipms = new MemoryStream();
            using (var archive = new ZipArchive(zipms, ZipArchiveMode.Create, true))
            {
                var zipArchiveEntry = archive.CreateEntry((string)newfilename, CompressionLevel.Optimal);
                using (var stream = zipArchiveEntry.Open()) ms.CopyTo(stream);
            }
            return zipms;
        }

        /// <summary>
        /// Handles each reserve not yet in the list. Opened ones first get an order through
        /// SetReserve. Executed, Prepared and Opened reserves are added, and those whose preorder
        /// time lies between "SmartOrderRenewed" and the server session start are recorded in
        /// RsrvRenewTime. Other statuses are added only when their ChangeDate is later than the
        /// stored renewal time, which then advances to that ChangeDate.
        /// </summary>
        public static void GetReserves(List<IReserve> reserves)
        {
            foreach (var banq in PluginContext.Operations.GetReserves())
            {
                if (!reserves.Exists(x => x.Id == banq.Id))
                {
                    if (banq.Status == ReserveStatus.Opened) SetReserve(banq);
                    if (banq.Status == ReserveStatus.Executed || banq.Status == ReserveStatus.Prepared || banq.Status == ReserveStatus.Opened)
                    {
                        reserves.Add(banq);
                        DateTime dt;
                        // When the global property holds no DateTime, a fixed default is stored
                        // and used, so later calls read it back.
                        if (PluginContext.Operations.GetGlobalProperty("SmartOrderRenewed") is DateTime time) dt = time;
                        else {dt = new DateTime(2020, 1, 1); PluginContext.Operations.SetGlobalProperty("SmartOrderRenewed", dt);}
                        PluginContext.Log.Debug("RsrvRenewTime > "+dt.ToString()+" and < "+PluginContext.Operations.GetGlobalProperty("ServerSessionStartTime").ToString()+" : "+banq.IncomingOrderId.ToString()+" ("+banq.PreorderTime.ToString()+")");
                        // Only reserves whose preorder time is after the stored renewal time and
                        // before the session start are recorded, with their old time and order id.
                        if (banq.PreorderTime > dt && banq.PreorderTime < PluginContext.Operations.GetGlobalProperty("ServerSessionStartTime"))
                        {
                            PluginContext.Log.Debug("RsrvRenewTime after ServerSessionStart: "+banq.IncomingOrderId.ToString()+" ("+banq.PreorderTime.ToString()+")");
                            RsrvRenewTime.Add(new RsrvRenewTime {Id = banq.Id, OldTime = banq.PreorderTime, Order = banq.IncomingOrderId});
                        }
                    }
                    else
                    {
                        if (banq.Status == ReserveStatus.Executed)
                            PluginContext.Operations.SetGlobalProperty("SmartOrderChanged", true);
                        // With no stored time yet, this reserve's ChangeDate becomes the stored
                        // time and the reserve is not added. Reserves changed later than it are
                        // picked up on later calls.
                        if (PluginContext.Operations.GetGlobalProperty("SmartOrderRenewed") is DateTime time)
                        {
                            if (!reserves.Exists(x => x.Id == banq.Id) && time < banq.ChangeDate)
                            {
                                reserves.Add(banq);
                                // The stored time advances to each added reserve's ChangeDate.
                                // Reserves are taken in the order returned, so it ends at the last
                                // added reserve's ChangeDate.
                                PluginContext.Operations.SetGlobalProperty("SmartOrderRenewed", banq.ChangeDate);
                                SetReserve(banq);
                            }
                        }
                        else PluginContext.Operations.SetGlobalProperty("SmartOrderRenewed", banq.ChangeDate);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns at once when the reserve already has an order id. Otherwise it creates a reserve
        /// order, links it to the reserve both ways, records the order id on the reserve and
        /// submits the changes. Later calls for the same reserve then see the id and do nothing.
        /// </summary>
        private static void SetReserve(dynamic banq)
        {
            if (banq.IncomingOrderId != null) return;
            var order = PluginContext.Operations.CreateOrder(Resto.Front.Api.Data.Orders.OrderType.ReserveOrder);
            order.Reserve = banq;
            PluginContext.Operations.SetBanquet(order, banq);
            banq.IncomingOrderId = order.Id;
            PluginContext.Operations.SubmitChanges();
            PluginContext.Log.Debug(
                "banquet without order  id: " + banq.Id +
                (banq.PreorderTime != null ? "time: " + ((DateTime)banq.PreorderTime).ToString("yy-MM-dd HH:mm:ss") : "") +
                "; status: " + banq.Status.ToString() +
                "; creator: " + banq.Creator.ToString() +
                "; tel:" + (banq.Contacts.Phone ?? "") +
                "; name:" + (banq.Contacts.Name ?? "(empty)") + "; people:"
                + banq.GuestsCount +
                "; changeDate:"
                + ((DateTime)banq.ChangeDate).ToString("yy-MM-dd HH:mm:ss"));
        }
        
        /// <summary>
        /// This accessor and those below read one member by runtime binding and convert it to the
        /// declared return type. A missing member or an unconvertible value fails at runtime.
        /// </summary>
        public static IRestaurantSection GetSection(dynamic a)
        {
            return a.Section;
        }

        public static ITable GetTable(dynamic a)
        {
            return a.Table;
        }

        public static ITable GetTableFromOrder(dynamic a)
        {
            return a.Table;
        }

        /// <summary>
        /// Writes each table's name template on its own line with AppendLine, so the result ends
        /// with a line break. An empty list gives "".
        /// </summary>
        public static string JoinTableNames(IReadOnlyList<ITable> tables)
        {
            var sb = new StringBuilder();
            foreach (ITable t in tables)sb.AppendLine(PluginContext.Operations.GetNameTemplateForTable(t));
            return sb.ToString();
        }

        public static decimal GetAmount(dynamic a)
        {
            return a.GuestsCount;
        }

        public static bool IsValidOrder(dynamic a)
        {
            return a.IsMobile;
        }

        /// <summary>
        /// Returns the GuestsCount member, the same one GetAmount reads.
        /// </summary>
        public static decimal GetDiscountSum(dynamic a)
        {
            return a.GuestsCount;
        }

        public static decimal GetPaidSum(dynamic a)
        {
            return a.Sum;
        }

        public static IProductSize GetProductSize(dynamic a)
        {
            return a.Size;
        }

        public static IProductSize GetDefaultSize(dynamic a)
        {
            return a.Size;
        }

        public static string GetClientName(dynamic a)
        {
            // Returns the DisplayFields member.
            return a.DisplayFields;
        }

        public static string GetPhoneNumber(dynamic a)
        {
            // Returns the SearchFields member.
            return a.SearchFields;
        }

        public static string GetEmailAddress(dynamic a)
        {
            // Returns the AccountingCategoryId member.
            return a.AccountingCategoryId;
        }

        public static Guid GetIdentifier(dynamic a)
        {
            return a.IncomingOrderId;
        }

        /// <summary>
        /// Error and Unknown both map to Order_Error. A status not listed is returned as 0 cast to
        /// TableStatus.
        /// </summary>
        public static TableStatus MapTableStatus(OrdStatus status)
        {
            switch (status)
            {case OrdStatus.Payment: return TableStatus.Order_Payment;
             case OrdStatus.Bill: return TableStatus.Order_Bill;
             case OrdStatus.Cancel: return TableStatus.Order_Cancel;
             case OrdStatus.Cooking: return TableStatus.Order_Cooking;
             case OrdStatus.Create: return TableStatus.Order_Create;
             case OrdStatus.Close: return TableStatus.Order_Close;
             case OrdStatus.Ready: return TableStatus.Order_Ready;
             case OrdStatus.Error: return TableStatus.Order_Error;
             case OrdStatus.Unknown: return TableStatus.Order_Error;
             default: return 0;}
        }

        /// <summary>
        /// True only when GetOrdersByIdOrNumber returns a non-null result.
        /// </summary>
        public static bool OrderExists(Guid orderId)
        {
            if (PluginContext.Operations.GetOrdersByIdOrNumber(orderId) != null)
                return true;
            else 
                return false;
        }
        
        /// <summary>
        /// Serializes into a new stream and decodes its bytes as UTF-8.
        /// </summary>
        public static string JsonSerializeObject(dynamic data, bool httpdate = false)
        {
            var sendData = new MemoryStream();
            JsonSerializer(sendData, data, httpdate);
            return Encoding.UTF8.GetString(sendData.ToArray());
        }
        
        /// <summary>
        /// The returned stream is positioned after the written JSON, so a reader has to rewind it
        /// first.
        /// </summary>
        public static MemoryStream JsonSerializeObjectMS(dynamic data, bool httpdate = false)
        {
            var sendData = new MemoryStream();
            JsonSerializer(sendData, data, httpdate);
            return sendData;
        }
        
        /// <summary>
        /// With httpdate, dates are written with seven fraction digits and an offset. Without it,
        /// they are written with three fraction digits and no offset. Type information is never
        /// emitted. The serializer is built for the runtime type of data, so a derived object is
        /// written with its own contract.
        /// </summary>
        private static void JsonSerializer(MemoryStream sendData, dynamic data, bool httpdate)
        {
            if (httpdate)
            {
                var settings = new DataContractJsonSerializerSettings()
                {
                    DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fffffffK"),
                    EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never
                };
                var responseSerializer = new DataContractJsonSerializer(data.GetType(), settings);
                responseSerializer.WriteObject(sendData, data);
            }
            else
            {
                var settings = new DataContractJsonSerializerSettings()
                {
                    DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fff"),
                    EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never
                };
                var responseSerializer = new DataContractJsonSerializer(data.GetType(), settings);
                responseSerializer.WriteObject(sendData, data);
            }
        }

        /// <summary>
        /// json must be a string at runtime. It is encoded as UTF-8 and read from the start.
        /// </summary>
        public static T JsonDeserializeObject<T>(dynamic json, bool httpdate = false)
        {
            var message = new MemoryStream(Encoding.UTF8.GetBytes(json));
            return JsonDeserializer<T>(message, httpdate);
        }

        /// <summary>
        /// Reads from the stream's current position, so a stream just written by
        /// JsonSerializeObjectMS must be rewound first.
        /// </summary>
        public static T JsonDeserializeObjectMS<T>(dynamic ms, bool httpdate = false)
        {
            return JsonDeserializer<T>(ms, httpdate);
        }
        
        /// <summary>
        /// With httpdate, the reader expects seven fraction digits and an offset. Without it, the
        /// reader expects three fraction digits, as the writer writes them.
        /// </summary>
        private static T JsonDeserializer<T>(dynamic ms, bool httpdate)
        {
            if (httpdate)
            {
                var settings = new DataContractJsonSerializerSettings() {
                    DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fffffffK")
                };
                var ser = new DataContractJsonSerializer(typeof(T), settings);
                return ((T)ser.ReadObject(ms));
            }
            else
            {
                var settings = new DataContractJsonSerializerSettings() {
                    DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fff")
                };
                var ser = new DataContractJsonSerializer(typeof(T), settings);
                return ((T)ser.ReadObject(ms));
            }
        }
        
        /// <summary>
        /// Returns the Quantity member, the same one GetChangeAmount reads.
        /// </summary>
        public static decimal GetBalance(dynamic a)
        {
            return a.Quantity;
        }

        public static decimal GetChangeAmount(dynamic a)
        {
            return a.Quantity;
        }

        /// <summary>
        /// b only chooses the branch and its value is never formatted. With b null, a is formatted
        /// with the invariant culture, so 12.5m gives "12.5". Otherwise a's Value member is
        /// formatted.
        /// </summary>
        public static string FormatMoney(dynamic a, decimal? b = null)
        {
            return b == null ? a.ToString(CultureInfo.InvariantCulture) : a.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Calls HasChanges on the passed session through runtime binding.
        /// </summary>
        public static bool HasChanges(dynamic editSession)
        {
            return editSession.HasChanges();
        }
        
        /// <summary>
        /// Wraps only a in parentheses, formatted with the current culture, so 12.50 gives
        /// "(12.50)".
        /// </summary>
        public static string FormatCompoundPrice(decimal a, CompoundLevel b, string c = null, bool? d = false)
        {return "("+a.ToString()+")";}

        /// <summary>
        /// When counting is not in portions and count info is shown, a positive quantity gives "(3
        /// items)", while 1 or 1.5 gives "(1 item)" or "(1.5 item)", because the plural needs at
        /// least 2. Zero or less gives "". In every other case a negative depth gives "" and any
        /// other depth gives "(quantity)". That includes hideCountInfo with countInPortions false.
        /// </summary>
        public static string FormatCompoundLabel(decimal quantity, int depth, bool countInPortions, bool hideModifiers, bool hideCountInfo, CompoundLevel mode)
        {
            var sb = new StringBuilder();
            if (!countInPortions && !hideCountInfo) 
            {if (quantity > 0) sb.Append("(" + quantity + " " + (quantity >= 2 ? "items" : "item") + ")");}
            else sb.Append(depth < 0 ? "" : "(" + quantity + ")");
            return sb.ToString();
        }
        
        /// <summary>
        /// Any status other than 0 or 4 is returned unchanged. Otherwise the code comes from the order
        /// status: Create or Cooking gives 1, Ready 2, Bill 3, Payment or Close 0, and any other
        /// status 5.
        /// </summary>
        public static int GetCourseStatus(dynamic order, int status)
        {
            if (status != 0 && status != 4)
                return status;
            // order.Status is read through runtime binding and compared with the OrdStatus cases.
            switch (order.Status)
            {
                case OrdStatus.Create:
                case OrdStatus.Cooking:
                    return 1;
                case OrdStatus.Ready:
                    return 2;
                case OrdStatus.Bill:
                    return 3;
                case OrdStatus.Payment:
                    return 0;
                case OrdStatus.Close:
                    return 0;
                default:
                    return 5;
            }
        }
        
        /// <summary>
        /// Returns a response with fixed error code, version and request type, and with the order
        /// id as the scheduler item.
        /// </summary>
        public static ClientResponse OrderNotFound(dynamic orderId, int n)
        {
            return new ClientResponse {
                ErrorCode = 19,
                Version = 6,
                RequestType = ClientRequestType.GetOrder,
                SchedulerItemUid = orderId,
                ClientRequestResult = ClientRequestResult.OrderNotFound
            };
        }
        
        /// <summary>
        /// Copies the error code, version, request type and scheduler id from rqst. A null order
        /// gives null Data. Otherwise Data is an anonymous object with the order's id and number,
        /// fixed zero or empty values, and the current local time in every time field.
        /// </summary>
        public static ClientResponse OrderNotFound(dynamic order, dynamic rqst)
        {
            return new ClientResponse {
                ErrorCode = rqst.ErrorCode,
                Version = rqst.Version,
                RequestType = rqst.RequestType,
                SchedulerItemUid = rqst.SchedulerItemUid,
                ClientRequestResult = ClientRequestResult.OrderNotFound,
                Data = order == null ? null : new
                {
                    Id = order.Id,
                    GeneralNumber = "0",
                    Status = ClientStatus.New,
                    InternalStatus = OrdStatus.Create,
                    Number = order.Number.ToString(),
                    Tables = new List<GetTables>(),
                    Prices = 0,
                    ChangeOfBill = 0,
                    Version = rqst.Version,
                    Comment = "",
                    ConfirmedOnHostTime = DateTime.Now,
                    ConfirmedTime = DateTime.Now,
                    ReadyTime = DateTime.Now,
                    BillTime = DateTime.Now,
                    PrintTime = DateTime.Now,
                    Items = new List<GetItems>(),
                    IsDisposable = false,
                    CustomFields = new Dictionary<string, CustomField>(),
                    UserData = new Dictionary<string, string>(),
                    SectionID = (Guid?)null
                }
            };
        }
        
        /// <summary>
        /// Returns an operation service that acts as the given user at the given terminal.
        /// </summary>
        public static IOperationService GetOperationService(Guid userId, Guid terminalId)
        {
            return PluginContext.Operations.AsAnotherUser(userId, terminalId);
        }
        
        /// <summary>
        /// With b set, only MODIFIER maps to Modifier, and null or any other type gives
        /// RegularItem. Without b, a non-null value is cast by its number and null gives
        /// RegularItem.
        /// </summary>
        public static ProductType2 MapProductType(ProductType? a, bool b = false)
        {
            if (b)
            {
                if (a == null) return ProductType2.RegularItem;
                if (a == ProductType.MODIFIER) return ProductType2.Modifier;
                else return ProductType2.RegularItem;
            }
            return a != null ? (ProductType2)a : ProductType2.RegularItem;
        }
    }
}
