/*
 * Defines plain settings records for the order plugin: delivery options, write-off (removal)
 * types, and configuration records named for Adyen and Viva Wallet terminals. The classes hold
 * only auto-properties, with no logic or shared state, so whatever code reads or writes them
 * supplies every value. Each member is marked to be left out of serialized output while it holds
 * its type's default value, so a round trip turns absent fields back into defaults.
 */
namespace SmartOrderPlugin
{
    using System;
    using System.Runtime.Serialization;
    using Resto.Front.Api.Data.Brd;
    using Resto.Front.Api.Data.Orders;

    [Serializable]
    [DataContract]
    public class DeliverySettings
    {
        /// <summary>
        /// With EmitDefaultValue false, a rev of 0 is not written at all, so a reader gets 0 back
        /// and cannot tell an explicit 0 from a missing field.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int rev { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Resto.Front.Api.Data.Organization.DeliverySettingsServiceType ServiceType {get; set;}

        [DataMember(EmitDefaultValue = false)]
        public bool BeepOnDeliveriesUpdate { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool MarketingSourceRequired { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan DefaultDeliveryDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool ProcessExternalPrepayOnAddition { get; set; }

        /// <summary>
        /// An enum member is omitted whenever it holds the numeric value 0, whichever named member
        /// that value is.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

        /// <summary>
        /// Being nullable, this member's default is null rather than zero. TimeSpan.Zero is still
        /// written and only null is omitted, so zero and unset stay distinct, unlike
        /// DefaultDeliveryDuration above.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TimeSpan? CourierDeliveryDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan? SelfServiceDeliveryDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsDeliveryConfirmationActive { get; set; }
    }

    [Serializable]
    [DataContract]
    public class RemovalType
    {
        /// <summary>
        /// Guid.Empty is the default here, so an Id of Guid.Empty is dropped on write and read back
        /// as Guid.Empty.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set;}

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public WriteoffType WriteoffType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CommentRequired { get; set; }
    }

    /// <summary>
    /// Carries DataMember markings but, unlike the two classes above, no DataContract or
    /// Serializable attribute.
    /// </summary>
    public class AdyenConfigurationData
    {
        [DataMember(EmitDefaultValue = false)]
        public string MerchantAccount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string TerminalIpAddress { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TerminalPort { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string KeyIdentifier { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string KeyPassphrase { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int KeyVersion { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Currency { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ModelNamePinPad { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string SerialNumberPinPad { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool EnableLiveMode { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string LiveEndpointUrlPrefix { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Success { get; set; }
    }

    public class VivaWalletConfigurationData
    {
        [DataMember(EmitDefaultValue = false)]
        public string settings { get; set; }
    }
}
