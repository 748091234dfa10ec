/*
 * Describes, as data-contract classes, the loyalty results carried in an update response. Each
 * LoyaltyResult holds per-program results (discounts, upsale suggestions, free-product groups,
 * combos, manual conditions) plus wallet balances and top-up options. The classes nest the same
 * way the serialized payload nests, so the serializer maps each level of the payload to one nested
 * type. Every member uses EmitDefaultValue = false: when written, nulls, zeros, Guid.Empty and
 * false are left out, and when read, a missing key leaves the property at its default.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Localization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Orders.Services;
using Resto.Front.Api.Data.Products;
using Resto.Front.Api.Data.Settings;
using Resto.Front.Api.UI;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Timers;
using System.Windows;
using static SmartOrderPlugin.iikoCard;

namespace SmartOrderPlugin
{
    public partial class iikoCard
    {


        public sealed partial class UpdateResponse
        {
            /// <summary>
            /// Each result has no Name override, so the property name is also the payload key.
            /// Renaming the property changes what the serializer reads and writes.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public LoyaltyResult[] loyaltyResults { get; set; }

            /// <summary>
            /// Holds a balance by id and name. It is reused both for the single wallet and for the
            /// wallets array of a LoyaltyResult.
            /// </summary>
            [Serializable]
            [DataContract]
            public sealed class Wallet
            {
                [DataMember(EmitDefaultValue = false)]
                public Guid id { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public string name { get; set; }
                /// <summary>
                /// With EmitDefaultValue = false, a zero balance is not written at all. A reader of
                /// the serialized form must therefore treat an absent balance as 0.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public decimal balance { get; set; }
            }
            [Serializable]
            [DataContract]
            public partial class LoyaltyResult
            {
                /// <summary>
                /// Holds one entry per marketing program. The array stays null, not empty, when the
                /// payload has no such key.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public LoyaltyProgramResult[] programResults { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public ComboCategory[] comboCategories { get; set; }
                /// <summary>
                /// This is nullable, so the three states can be told apart. Null means the key was
                /// absent. False is still written, because the default of bool? is null, not false.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public bool? allowTopupCard { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public ApplicableMarketingCampaignInfo[] applicableMarketingCampaigns { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public Guid[] topupCardTypes { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public Wallet wallet { get; set; }
                /// <summary>
                /// Both the single wallet and the wallets array are kept. Either one may be null
                /// independently, depending on which keys the payload carries.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public Wallet[] wallets { get; set; }

                [Serializable]
                [DataContract]
                public partial class LoyaltyProgramResult
                {

                    [DataMember(EmitDefaultValue = false)]
                    public Guid marketingCampaignId { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public string name { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public LoyaltyOperation[] discounts { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public Upsale[] upsales { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public FreeProductsGroup[] freeProducts { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public ComboSpecification[] combos { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public AvailableCombo[] availableCombos { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public ManualCondition[] manualConditions { get; set; }
                    /// <summary>
                    /// This is a plain bool, so false and an absent key both read back as false.
                    /// False is also omitted on write.
                    /// </summary>
                    [DataMember(EmitDefaultValue = false)]
                    public Boolean needActivateCertificate { get; set; }
                    [DataMember(EmitDefaultValue = false)]
                    public String[] externalDiscountCodes { get; set; }
                    /// <summary>
                    /// Describes one discount line produced by a program. discountSum and amount
                    /// both read as 0 when their keys are absent.
                    /// </summary>
                    [Serializable]
                    [DataContract]
                    public class LoyaltyOperation
                    {
                        [DataMember(EmitDefaultValue = false)]
                        public string code { get; set; }
                        /// <summary>
                        /// This is nullable, so a missing key yields null rather than Guid.Empty.
                        /// </summary>
                        [DataMember(EmitDefaultValue = false)]
                        public Guid? orderItemId { get; set; }
                        /// <summary>
                        /// A discount of exactly 0 is dropped on write, because EmitDefaultValue is
                        /// false.
                        /// </summary>
                        [DataMember(EmitDefaultValue = false)]
                        public decimal discountSum { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public string comment { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public decimal amount { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public string productCode { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public string productName { get; set; }
                    }
                    /// <summary>
                    /// Describes a suggestion from one action. The action is identified by
                    /// sourceActionId, and the products are listed by code.
                    /// </summary>
                    [Serializable]
                    [DataContract]
                    public class Upsale
                    {
                        [DataMember(EmitDefaultValue = false)]
                        public Guid sourceActionId { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public string suggestionText { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public String[] productCodes { get; set; }
                    }
                    [Serializable]
                    [DataContract]
                    public partial class FreeProductsGroup
                    {
                        /// <summary>
                        /// This is a non-nullable Guid, so an absent key deserializes as
                        /// Guid.Empty.
                        /// </summary>
                        [DataMember(EmitDefaultValue = false)]
                        public Guid sourceActionId { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public string descriptionForUser { get; set; }
                        [DataMember(EmitDefaultValue = false)]
                        public String[] productCodes { get; set; }
                        /// <summary>
                        /// The group carries products both as plain codes and as ComboProduct
                        /// objects. Each of these arrays can be null on its own.
                        /// </summary>
                        [DataMember(EmitDefaultValue = false)]
                        public ComboProduct[] products { get; set; }
                    }


                }
            }






        }
    }
}
