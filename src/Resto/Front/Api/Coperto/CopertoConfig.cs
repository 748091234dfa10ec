using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Extensions;
using SmartOrderPlugin;

namespace Resto.Front.Api.Coperto
{
    [Serializable]
    [DataContract]
    [XmlRoot("config")]
    public sealed class CopertoConfig
    {
        /// <summary>
        /// Кэш айдишников продуктов
        /// </summary>
        private List<IProduct> _productCache;

        [XmlIgnore]
        public List<IProduct> ApiProducts
        {
            get => _productCache;
            private set => _productCache = value;
        }

        private List<Product> _productList;

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public List<Product> CopertoProducts
        {
            get => _productList;
            private set => _productList = value;
        }

        /// <summary>
        /// Словарь идишников секций и кэшей продукта
        /// </summary>
        private IReadOnlyDictionary<IRestaurantSection, IProduct> _sectionsProductCache;

        [XmlIgnore]
        public IReadOnlyDictionary<IRestaurantSection, IProduct> SectionsToProducts
        {
            get => _sectionsProductCache;
            private set => _sectionsProductCache = value;
        }

        /// <summary>
        /// Коллекция кэшей секций
        /// </summary>
        private IReadOnlyCollection<IRestaurantSection> _hostSectionsCache;

        [XmlIgnore]
        public IReadOnlyCollection<IRestaurantSection> HostSections
        {
            get => _hostSectionsCache;
            private set => _hostSectionsCache = value;
        }

        /// <summary>
        /// Флаг валид ли коперто
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public bool IsValid { get; private set; }

        /// <summary>
        /// Версия конфига, для трэкинга обновлений
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int Revision { get; set; }

        /// <summary>
        /// Активирован ли сбор
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlElement]
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Продукты сбора
        /// </summary>
        [XmlArrayItem("id")]
        public HashSet<Guid> ProductIds { get; set; } = new HashSet<Guid>();

        [DataMember(EmitDefaultValue = false)]
        [XmlArrayItem("i")]
        public HashSet<SectionToProduct> SectionIdsToProductIds { get; set; } = new HashSet<SectionToProduct>();

        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public CopertoPopupType PopupTypeOnOrderCreate { get; set; }

        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public CopertoPopupType PopupTypeOnGuestAdd { get; set; } = CopertoPopupType.Always;

        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public bool AdditionalCheckBeforePayment { get; set; }

        /// <summary>
        /// Refills this instance's caches and returns a new config that carries only
        /// CopertoProducts; every other member of the result keeps its defaults.
        /// </summary>
        public CopertoConfig CopertoFillCache()
        {
            // IsValid stays false if any step below throws, because it is set back to true only at
            // the end.
            IsValid = false;
            var result = new CopertoConfig();

            // заполняем весь кэш изделий по Гуиду в дикшенари
            _productCache = PluginContext.Operations.GetProducts()
                .Where(product => product != null && ProductIds.Contains(product.Id))
                .ToList();

            // When no configured product is found, _productList keeps its earlier value and the
            // result's CopertoProducts stays null.
            if (_productCache.Any())
            {
                _productList =
                    _productCache.ConvertAll(p => new Product { Name = p.Name, Id = p.Id });
                result.CopertoProducts?.Clear();
                result.CopertoProducts = new List<Product>(
                    _productCache.ConvertAll(p => new Product { Name = p.Name, Id = p.Id }));
            }

            // Section lookup runs before UpdateProducts, which reads both SectionIdsToProductIds
            // and the product cache filled above.
            CopertoFillSections(); // обновляет кэши секций
            UpdateProducts();

            IsValid = true;
            return result;
        }

        /// <summary>
        /// An empty product cache lets CopertoChangeProduct run before the first fill; with a null
        /// cache its Contains call would throw.
        /// </summary>
        public static CopertoConfig CreateDefault() => new CopertoConfig { _productCache = new List<IProduct>() };

        /// <summary>
        /// Обновляем сбор если менялись продукты.
        /// Ищем соответствия по гуиду или по коду.
        /// </summary>
        /// <param name="changedProduct"> айАпи продукта, которое возможно изменилось</param>
        public void CopertoChangeProduct(IProduct changedProduct)
        {
            // сначала проверяем если в нашем списке нет изменяемого продукта, сразу выходим.
            if (!_productCache.Contains(changedProduct) && _productCache.All(p => p.Id != changedProduct.Id))
            {
                return;
            }

            // мы нашли изменения продуктов, обновляем
            CopertoFillCache();
        }

        /// <summary>
        /// Обновляет кеш секций и ищет их и продуктов
        /// </summary>
        public void CopertoFillSections()
        {
                // The lookup by ID is used when at least one pair has both its section and its
                // product found. Otherwise every pair goes to the lookup by name.
                if (this.SectionIdsToProductIds.Any(pair =>
                    PluginContext.Operations.GetSectionById(pair.SectionId.ToString()) != null &&
                    PluginContext.Operations.GetProductById(pair.ProductId.ToString()) != null))
                {
                    // если нашлась хоть 1 секция по ID, обновляем кэш секций, и добавляем в кэш найденные продукты
                    var partSectionProduct = SectionIdsToProductIds.Select(sectionProduct =>
                        new
                        {
                            Section = PluginContext.Operations.GetSectionById(sectionProduct.SectionId.ToString()),
                            Product = PluginContext.Operations.GetProductById(sectionProduct.ProductId.ToString())
                        })
                    .Where(x => x.Section != null && x.Product != null)
                    .Select(x => new Tuple<IRestaurantSection, IProduct>(x.Section, x.Product));

                    // partSectionProduct is a lazy query, so each of these two lines runs the
                    // lookups again.
                    HostSections = partSectionProduct.Select(x => x.Item1).ToList();
                    // Two resolved pairs may share a section: the section keeps the first pair's product.
                    SectionsToProducts = partSectionProduct.GroupBy(x => x.Item1).ToDictionary(g => g.Key, g => g.First().Item2);
                }
                else
                {
                    // The name lookup below compares section and product names with the GUID
                    // strings kept in the pairs.
                    _sectionsProductCache = new Dictionary<IRestaurantSection, IProduct>();
                    HostSections = null;

                    // если вообще не нашлось секций по ID, ищем по имени
                    var itemSectionsNames = SectionIdsToProductIds.Select(item =>
                        new
                        {
                            Section = PluginContext.Operations.GetSections().FirstOrDefault(section => section.Name == item.SectionId.ToString()),
                            Product = PluginContext.Operations.GetProducts().FirstOrDefault(product => product.Name == item.ProductId.ToString())
                        }).Where(x => x.Section != null && x.Product != null).Select(x => new Tuple<IRestaurantSection, IProduct>(x.Section, x.Product)).ToList();

                    // The pairs are cleared once the name lookup has resolved some of them. The resolved
                    // sections and products then stay only in HostSections and SectionsToProducts.
                    if (itemSectionsNames.Any()) SectionIdsToProductIds.Clear();
                    HostSections = itemSectionsNames.Select(x => x.Item1).ToList();
                    SectionsToProducts = itemSectionsNames.ToDictionary(x => x.Item1, x => x.Item2);
                }
        }

        public void UpdateProducts()
        {
            // id products in sections
            var productIdsInSections = SectionIdsToProductIds.Select(item => item.ProductId).ToList();
            // id products not in sections
            var productIdsNotInSections = ProductIds.Where(id => !productIdsInSections.Contains(id));

            // The set is rebuilt as a copy and assigned at the end, so it is never changed while
            // productIdsNotInSections, which reads it lazily, is being enumerated.
            HashSet<SectionToProduct> copy = new HashSet<SectionToProduct>(SectionIdsToProductIds);
            foreach (Guid pid in productIdsNotInSections)
            {
                // IDs with no cached product, or whose product has no User, add no pairs.
                var product = _productCache.FirstOrDefault(p => p.Id == pid);
                if (product?.User != null)
                {
                    foreach (IRestaurantSection section in product.User.Profiles.Select(p => p.Section))
                    {
                        // A section that appears in several profiles is added only once, because
                        // the set compares the two GUIDs by value.
                        copy.Add(new SectionToProduct
                        {
                            ProductId = pid,
                            SectionId = section.Id.ToRealGuid()
                        });
                    }
                }
            }
            SectionIdsToProductIds = copy;
        }
    }

    /// <summary>
    /// As a struct it gets field-by-field equality, so a HashSet treats two pairs with the same
    /// SectionId and ProductId as one item.
    /// </summary>
    public struct SectionToProduct
    {
        public Guid SectionId { get; set; }
        public Guid ProductId { get; set; }
    }
}
