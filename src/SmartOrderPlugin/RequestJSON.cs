/*
 * Data contract that maps order, guest, product, section, banquet, type, size and modifier ids,
 * two ranks, two prices, text, status, two flags and three lists onto short member names. Every
 * member sets EmitDefaultValue to false, so Guid.Empty, zero, false and null values are dropped
 * when serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SmartOrderPlugin
{
  [Serializable]
  [DataContract]
  public class RequestJSON
  {
    [DataMember(Name = "ord", EmitDefaultValue = false)]
    public Guid OrderId { get; set; }

    [DataMember(Name = "gst", EmitDefaultValue = false)]
    public Guid GuestId { get; set; }

    /// <summary>
    /// With no Name given, this member serializes under the property name "id".
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public Guid id { get; set; }

    [DataMember(Name = "pid", EmitDefaultValue = false)]
    public Guid ProductId { get; set; }

    [DataMember(Name = "sct", EmitDefaultValue = false)]
    public Guid SectionId { get; set; }

    [DataMember(Name = "bnq", EmitDefaultValue = false)]
    public Guid BanquetId { get; set; }

    [DataMember(Name = "typ", EmitDefaultValue = false)]
    public Guid TypeId { get; set; }

    [DataMember(Name = "siz", EmitDefaultValue = false)]
    public Guid SizeId { get; set; }

    [DataMember(Name = "mid", EmitDefaultValue = false)]
    public Guid ModId { get; set; }

    [DataMember(Name = "nt", EmitDefaultValue = false)]
    public int Rank { get; set; }

    [DataMember(Name = "ntg", EmitDefaultValue = false)]
    public int GroupRank { get; set; }

    /// <summary>
    /// A non-nullable decimal, so a price of zero is omitted.
    /// </summary>
    [DataMember(Name = "dcm", EmitDefaultValue = false)]
    public Decimal Price { get; set; }

    /// <summary>
    /// Nullable, so only null is omitted here; an explicit zero price is still written, unlike
    /// Price above.
    /// </summary>
    [DataMember(Name = "prc", EmitDefaultValue = false)]
    public Decimal? SalePrice { get; set; }

    [DataMember(Name = "str", EmitDefaultValue = false)]
    public string Text { get; set; }

    [DataMember(Name = "st", EmitDefaultValue = false)]
    public string Status { get; set; }

    /// <summary>
    /// A false value is omitted, so on reading, false and absent both give false.
    /// </summary>
    [DataMember(Name = "bl", EmitDefaultValue = false)]
    public bool IsEnabled { get; set; }

    [DataMember(Name = "bol", EmitDefaultValue = false)]
    public bool IsVisible { get; set; }

    /// <summary>
    /// Each nested ModList uses its own short member names.
    /// </summary>
    [DataMember(Name = "mds", EmitDefaultValue = false)]
    public List<ModList> Modifiers { get; set; }

    [DataMember(Name = "gds", EmitDefaultValue = false)]
    public List<Guid> GroupIds { get; set; }

    [DataMember(Name = "sts", EmitDefaultValue = false)]
    public List<string> Tags { get; set; }
  }
}
