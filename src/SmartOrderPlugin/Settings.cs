/*
 * Holds the plugin's configuration as a flat data contract that a data-contract serializer reads
 * and writes; the class has no logic of its own. Every member except hash carries EmitDefaultValue
 * = false, so any member still at its type's default is left out of the serialized form and comes
 * back as that default when read. Members have no explicit Name or Order, so the serialized names
 * are the property names themselves, and renaming a property changes the stored format.
 */
namespace SmartOrderPlugin
{
  /// <summary>
  /// Serializable lets field-based serializers handle the type too, but with DataContract present a
  /// data-contract serializer uses only the members marked DataMember.
  /// </summary>
  [System.Serializable]
  [System.Runtime.Serialization.DataContractAttribute()]
  public class Settings
  {
    /// <summary>
    /// Because default values are omitted, a stored 0 here and a missing element both read back as
    /// 0. The same holds for false on every bool and Guid.Empty on every Guid below.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public int Type { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public int Theme { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string CultureName { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool ChequeInfo { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string Rest { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid DepartmentId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string Currency { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool IsRoundingDownOrderSum { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool IsRoundingPricePerUnit { get; set; }

    /// <summary>
    /// For nullable members the default is null, not zero, so a value equal to the enum's zero
    /// member is still written. Only null is omitted.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public Resto.Front.Api.Data.Organization.OrderTypeFillRequirements? OrderTypeFillRequirements { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public Resto.Front.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession? CanDeleteOrdersOutOfCafeSession { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool UsePersonalRoles { get; set; }

    /// <summary>
    /// Nullable like the enums above, so CrmId = 0 is written and read back as 0, which keeps it
    /// distinct from an absent value, which reads back as null.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public int? CrmId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string IikoUid { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string CompanyName { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string TerminalGroupName { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool ServicePrintOnOrderExit { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool AskCashierForMultiCashRegisterPayment { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid PriceCategoryId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public int MaxCourseNumber { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool IsTabMode { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid DefaultTableId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid MainTerminalId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string POSName { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid ConceptionId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Guid CashRegisterId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool DisplayRelativeNumberOfModifiers { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool SendComboHints { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool Belgium { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool Delivery { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string Como_pattern { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string Como_text { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string Como_prefix { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool Como_checkident { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool Como_showviolation { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public ComoPlugin.Response.StringsData Como_strings { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool VW_fixed_amount { get; set; }

    /// <summary>
    /// Decimal members follow the same rule: 0m is not written, so after a round trip a zero
    /// amount, fixed value or percent cannot be told from an unset one.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public decimal VW_amount { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public decimal VW_fixed { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public decimal VW_percent { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string VW_clientId { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string VW_clientSecret { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public string VW_sourceCode { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool VW_show_receipt { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool VW_show_transaction_result { get; set; }

    /// <summary>
    /// An empty list is not the default value, so it is written as an empty collection. Only null
    /// is omitted, and a missing element leaves Courses null, so readers need a null check.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public System.Collections.Generic.List<string> Courses { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public AdyenConfigurationData Adyen { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool CanAddMark { get; set; }

    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
    public bool DisableMarkScan { get; set; }

    /// <summary>
    /// With no DataMember attribute, hash is outside the data contract: a data-contract serializer
    /// neither writes nor reads it, and it stays null after deserialization unless code sets it.
    /// </summary>
    public string hash { get; set; }

    /// <summary>
    /// The constructor sets nothing, so a new instance starts with null strings, lists and
    /// nullables, zero numbers, false flags and Guid.Empty identifiers.
    /// </summary>
    public Settings()
    {
    }
  }
}
