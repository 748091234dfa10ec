/*
 * Data contracts for a section's menu payload. References is the root and holds groups, products,
 * templates, scales, modifier groups, allergens, price categories and several id-to-name maps.
 * Group and Product form the tree inside it. PriceCategoryListExtensions adds an Add(id, name)
 * overload to List<PriceCategory>, so a collection initializer can add entries from an id and a
 * name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
	/// <summary>
	/// Products, PriceCategories and the five Guid-to-name maps start as empty instances and are
	/// written as empty unless set to null. Groups and the other lists start as null.
	/// </summary>
	[Serializable]
	[DataContractAttribute]
	public class References {
		/// <summary>
		/// EmitDefaultValue = false drops every member at its default when serializing: Guid.Empty,
		/// 0, false, decimal 0 and null lists are left out, so readers must treat a missing member
		/// as that default.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Guid section { get; set; }
		/// <summary>
		/// A revision of 0 is never written, so a payload without revision means revision 0.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]

		public int revision { get; set; }
		/// <summary>
		/// Left null until assigned, so an unset Groups list is omitted and reads back as null, not
		/// as empty.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<Group> Groups { get; set; }
		/// <summary>
		/// The data contract serializer bypasses constructors and initializers when it reads. A
		/// payload without Products therefore yields null here, not the empty list a new References
		/// has.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<Product> Products { get; set; } = new List<Product>();
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<CompoundItemTemplate> CompoundItemTemplates { get; set; }
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<ProductScale> ProductScales { get; set; }
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<ModGroup> GroupModifs { get; set; }
		/// <summary>
		/// Root-level Allergen objects. Each Product carries its own Allerg strings and Allergens
		/// ids.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<Allergen> Allerg { get; set; }
		[DataMemberAttribute(EmitDefaultValue = false)]
		public List<PriceCategory> PriceCategories { get; set; } = new List<PriceCategory>();
		/// <summary>
		/// Guid-keyed maps become JSON objects keyed by the Guid's text only when simple dictionary
		/// format is on, as ParseJson sets it. Otherwise they are arrays of Key/Value pairs.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Dictionary<Guid, String> Sections { get; set; } = new Dictionary<Guid, String>();
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Dictionary<Guid, String> Discounts { get; set; } = new Dictionary<Guid, String>();
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Dictionary<Guid, String> RemovalTypes { get; set; } = new Dictionary<Guid, String>();
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Dictionary<Guid, String> Waiters { get; set; } = new Dictionary<Guid, String>();
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Dictionary<Guid, String> Tables { get; set; } = new Dictionary<Guid, String>();
		/// <summary>
		/// False is omitted on output, so only a true HasBarcodes appears in the payload.
		/// </summary>
		[DataMemberAttribute(EmitDefaultValue = false)]
		public Boolean HasBarcodes { get; set; }
    }

	public static class PriceCategoryListExtensions {
		/// <summary>
		/// Only wraps List.Add with a new PriceCategory. This also makes a collection initializer
		/// accept entries of the form { id, name }.
		/// </summary>
		public static void Add(this List<PriceCategory> list, Guid id, String name) => list.Add(new PriceCategory { Id = id, Name = name });
	}

	/// <summary>
	/// Groups nest through their own Groups list, so the menu tree is recursive; a group that
	/// contains itself would recurse without end when serialized.
	/// </summary>
	[Serializable]
	[DataContractAttribute]
	public class Group {
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Guid Id { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Name { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Hash { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String BackColor { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String FontColor { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Group> Groups { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Product> Products { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Guid> Children { get; set; }
		    /// <summary>
		    /// A false flag is omitted, so only quick-menu groups carry the member.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean IsQuickMenuGroup { get; set; }
	}

	[Serializable]
	[DataContractAttribute]
	public class Product {
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Guid Id { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Name { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Meas { get; set; }
		    /// <summary>
		    /// A Price of exactly zero is omitted, so a product without Price reads back as priced
		    /// at 0.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal Price { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<ProductPrice> Prices { get; set; }
		    /// <summary>
		    /// For an enum member, the enum's zero value is omitted and reads back as zero. The
		    /// same applies to ProductType, OrderItemType and StopModeInLowBalance.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public ProductType2 Type { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Hash { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String BackColor { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String FontColor { get; set; }
		    /// <summary>
		    /// Scale and Template are written only when set; Guid.Empty means the product has no
		    /// scale or template.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Guid Scale { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Guid Template { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<ModGroup> ModGroups { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Modif> Modifs { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean CanSetOpenPrice { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<String> Allerg { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String Number { get; set; }
		    /// <summary>
		    /// Course is nullable, so null is omitted, while a set value is written even when it is
		    /// the enum's default.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public OrderItemCourse? Course { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean IsMarked { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean AllowSkipMarkScan { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<String> Barcodes { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean IsGroup { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Guid> Children { get; set; }
		    /// <summary>
		    /// A null Image is omitted. When set, the raw bytes travel inside the menu payload
		    /// itself.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Byte[] Image { get; set; }
		    /// <summary>
		    /// A zero DefaultPrice is omitted in the same way as Price.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal DefaultPrice { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean IsHidden { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean IsDeleted { get; set; }
		    /// <summary>
		    /// Zero sort indexes are omitted, so products at index 0 carry no SortIndex.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Int32 SortIndex { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public ProductType2 ProductType { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean DoNotPrintInCooking { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public String MeasureUnit { get; set; }
		    /// <summary>
		    /// A nested AccountingCategory whose own Groups map is written whenever it is not null.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public AccountingCategory AccountingCategory { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public ProductCategory ProductCategory { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public OrderItemType OrderItemType { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Int32 SortIndexInMenu { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Int32 SortIndexInCategory { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal DefaultIncrement { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal DefaultGramsAmount { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal GramsAmountIncrement { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean LimitClientGramsAmount { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal ClientGramsAmountLimit { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Decimal IncrementStep { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Boolean CountInCompoundPortions { get; set; }
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public StopListMode StopModeInLowBalance { get; set; }
		    /// <summary>
		    /// Mods, Parents and Allergens start as empty lists, so a newly built product writes
		    /// each as empty. A payload read back without them yields null, because initializers do
		    /// not run on deserialization.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Guid> Mods { get; set; } = new List<Guid>();
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Guid> Parents { get; set; } = new List<Guid>();
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public List<Guid> Allergens { get; set; } = new List<Guid>();
		    /// <summary>
		    /// Holds a whole Product object, not an id or a Group, so all its members are written
		    /// nested inside this product.
		    /// </summary>
		    [DataMemberAttribute(EmitDefaultValue = false)]
		    public Product Group { get; set; }
	}
}
