/*
 * Defines the JSON shapes exchanged with the Como plug-in's service, plus one entry point, Call,
 * that sends them. Call serializes a Request (customer, order id and quick-registration code) with
 * OrderSyncCore.OrderDataExchange.JsonSerializeObject. It passes the text to the host's
 * CallPluginService under the service name held by SmartOrderPlugin.Plugin, then parses the reply
 * into a Response. That Response wraps a ComoData record for one order, which nests the benefits,
 * payment and submit-purchase results and the member records built from the Common types. Because
 * the JSON key is the property name as written, renaming or recasing any property changes the wire
 * format.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Json;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Has no fields or instance members, only nested types and the static Call, so every type here
    /// is reached as ComoPlugin.X.
    /// </summary>
    public class ComoPlugin
    {
        /// <summary>
        /// Inside ComoPlugin, this nested Plugin hides the namespace-level SmartOrderPlugin.Plugin
        /// for simple-name lookup. That is why Call spells the outer class out in full to reach
        /// ComoServiceName, which this nested class does not declare.
        /// </summary>
        public static class Plugin
        {
            /// <summary>
            /// Being const, the file name is copied into every assembly that compiles against it,
            /// so changing it requires rebuilding those assemblies too.
            /// </summary>
            public static class SumUp { public const string SumUpConfigName = "SumUpConfig.xml"; }
        }

        /// <summary>Calls a method of the Como plug-in's service through the host with the request's JSON.</summary>
        public static Response Call(string method, Request request) =>
            Resto.Front.Api.PluginContext.Operations.CallPluginService(SmartOrderPlugin.Plugin.ComoServiceName, method,
                OrderSyncCore.OrderDataExchange.JsonSerializeObject(request)).ParseJson<Response>();

        /// <summary>
        /// Values are explicit, so reordering or inserting members does not shift the numbers
        /// already in use; they are consecutive, starting at English.
        /// </summary>
        public enum ComoLanguage
        {
            English = 12346,
            Dutch = 12347,
            French = 12348,
        }

        #region GetBenefits

        /// <summary>
        /// Carries no DataContract attribute, so a data-contract serializer writes all its public
        /// properties under their own names. Its redeemAssets is a list of Asset, while the
        /// response returns RedeemAsset entries.
        /// </summary>
        public class GetBenefitsRequest
        {
            public List<Customer> customers { get; set; }
            public Purchase purchase { get; set; }
            public List<Asset> redeemAssets { get; set; }
        }

        /// <summary>
        /// Inherits status and errors from BaseResponse. Under EmitDefaultValue false, a
        /// totalDiscountsSum of 0 is left out when written, and an absent key reads back as 0, so
        /// "no discount" and "missing" look the same.
        /// </summary>
        [DataContract, Serializable]
        public class GetBenefitsResponse : BaseResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public int totalDiscountsSum { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<Deal> deals { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<RedeemAsset> redeemAssets { get; set; }
        }

        /// <summary>
        /// Ties one Item to its discount. Each DiscountAllocation pairs a quantity with a per-unit
        /// discount; for example, quantity 2 at unitDiscount 150 describes 300. Nothing here checks
        /// that the allocations add up to discount or discountedQuantity.
        /// </summary>
        [DataContract, Serializable]
        public class ExtendedData
        {
            [DataMember(EmitDefaultValue = false)]
            public Item item { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int discount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int discountedQuantity { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<DiscountAllocation> discountAllocation { get; set; }
        }

        /// <summary>
        /// One benefit of a deal or asset: a free-text type, an integer sum, and an optional
        /// per-item breakdown in extendedData.
        /// </summary>
        [DataContract, Serializable]
        public class Benefit
        {
            [DataMember(EmitDefaultValue = false)]
            public string type { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int sum { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<ExtendedData> extendedData { get; set; }
        }

        [DataContract, Serializable]
        public class DiscountAllocation
        {
            [DataMember(EmitDefaultValue = false)]
            public int quantity { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int unitDiscount { get; set; }
        }

        /// <summary>
        /// A null nonRedeemableCause or null benefits list is omitted from the JSON rather than
        /// written as null, so readers must treat a missing key as null.
        /// </summary>
        [DataContract, Serializable]
        public class Deal
        {
            [DataMember(EmitDefaultValue = false)]
            public string key { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public string name { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<Benefit> benefits { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public NotRedeemableCause nonRedeemableCause { get; set; }
        }

        /// <summary>
        /// Has no DataContract or DataMember attributes, so a data-contract serializer writes every
        /// public property, including redeemable when false. The DataContract types here would omit
        /// such default values.
        /// </summary>
        public class RedeemAsset
        {
            public string key { get; set; }
            public string name { get; set; }
            public bool redeemable { get; set; }
            public List<Benefit> benefits { get; set; }
            public string code { get; set; }
            public NotRedeemableCause nonRedeemableCause { get; set; }
        }

        [DataContract, Serializable]
        public class NotRedeemableCause
        {
            [DataMember(EmitDefaultValue = false)]
            public string code { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string message { get; set; }
        }

        #endregion

        #region SubmitPurchase

        /// <summary>
        /// Unlike GetBenefitsRequest, both deals and redeemAssets here are RedeemedItem lists that
        /// carry only a key and an applied amount.
        /// </summary>
        public class SubmitPurchaseRequest
        {
            public List<Customer> customers { get; set; }
            public Purchase purchase { get; set; }
            public List<RedeemedItem> deals { get; set; }
            public List<RedeemedItem> redeemAssets { get; set; }
        }

        /// <summary>
        /// Just a key and an integer applied amount; an amount of 0 is still written, because this
        /// type has no EmitDefaultValue attributes.
        /// </summary>
        public class RedeemedItem
        {
            public string key { get; set; }
            public int appliedAmount { get; set; }
        }

        /// <summary>
        /// Adds a confirmation string and a Purchase to the shared status and errors;
        /// ComoData.response holds one of these.
        /// </summary>
        [DataContract, Serializable]
        public class SubmitPurchaseResponse : BaseResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public string confirmation { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public Purchase purchase { get; set; }
        }

        #endregion

        #region MemberDetails

        /// <summary>
        /// Identifies a single customer, whereas the benefits and submit requests take a list of
        /// customers.
        /// </summary>
        public class MemberDetailsRequest
        {
            public Customer customer { get; set; }
            public Purchase purchase { get; set; }
        }

        /// <summary>
        /// Carries the looked-up Membership on top of BaseResponse's status and errors.
        /// </summary>
        public class MemberDetailsResponse : BaseResponse
        {
            /// <summary>
            /// members data
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Membership membership { get; set; }
        }

        #endregion

        #region Payment

        /// <summary>
        /// Shares status and errors with BaseResponse and is kept as a list in ComoData.payments.
        /// Here amount is decimal, while PaymentMethod.amount is int. A skip of false and an amount
        /// of 0 are both left out when written.
        /// </summary>
        [DataContract, Serializable]
        public class PaymentResponse : BaseResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public string confirmation { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string details { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public Balance updatedBalance { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<PaymentMethod> payments { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string type { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal amount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string phoneNumber { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public bool skip { get; set; }
        }

        /// <summary>
        /// One method and integer amount in a payment breakdown; an amount of 0 is omitted from the
        /// JSON.
        /// </summary>
        [DataContract, Serializable]
        public class PaymentMethod
        {
            [DataMember(EmitDefaultValue = false)]
            public string paymentMethod { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int amount { get; set; }
        }

        /// <summary>
        /// Null verificationCode and zero amount are omitted, so a request with only a customer and
        /// purchase produces JSON with just those two keys.
        /// </summary>
        [DataContract, Serializable]
        public class PaymentRequest
        {
            [DataMember(EmitDefaultValue = false)]
            public Customer customer { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public Purchase purchase { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string verificationCode { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int amount { get; set; }
        }

        #endregion

        #region Common

        /// <summary>
        /// Any subset of the five identifiers can be set, and null ones are dropped. For example, a
        /// Customer with only phoneNumber set serializes to an object holding just phoneNumber.
        /// </summary>
        [DataContract, Serializable]
        public class Customer
        {
            [DataMember(EmitDefaultValue = false)]
            public string phoneNumber { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string govid { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string memberId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string appClientId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string customIdentifier { get; set; }
        }

        /// <summary>
        /// Base of the GetBenefits, SubmitPurchase, MemberDetails and Payment responses; errors
        /// stays null when the JSON has no errors key.
        /// </summary>
        [DataContract, Serializable]
        public class BaseResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public string status { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<Error> errors { get; set; }
        }

        [DataContract, Serializable]
        public class Error
        {
            [DataMember(EmitDefaultValue = false)]
            public string code { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string message { get; set; }
        }

        /// <summary>
        /// Has the same two members as Balance2, so both produce identical JSON; PointsBalance uses
        /// this one.
        /// </summary>
        [DataContract, Serializable]
        public class Balance
        {
            [DataMember(EmitDefaultValue = false)]
            public int monetary { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int nonMonetary { get; set; }
        }

        /// <summary>
        /// A usedByPayment of false is omitted on write and reads back as false when absent.
        /// </summary>
        [DataContract, Serializable]
        public class PointsBalance
        {
            [DataMember(EmitDefaultValue = false)]
            public bool usedByPayment { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public Balance balance { get; set; }
        }

        /// <summary>
        /// Same shape as Balance; used by CreditBalance, so the two balances can be changed
        /// independently.
        /// </summary>
        [DataContract, Serializable]
        public class Balance2
        {
            [DataMember(EmitDefaultValue = false)]
            public int monetary { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int nonMonetary { get; set; }
        }

        [DataContract, Serializable]
        public class CreditBalance
        {
            [DataMember(EmitDefaultValue = false)]
            public bool usedByPayment { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public Balance2 balance { get; set; }
        }

        /// <summary>
        /// A payment type name with an integer amount; Purchase.meansOfPayment holds a list of
        /// these.
        /// </summary>
        [DataContract, Serializable]
        public class PaymentMean
        {
            [DataMember(EmitDefaultValue = false)]
            public string type { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int amount { get; set; }
        }

        /// <summary>
        /// validFrom and validUntil are nullable, so a missing date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        [DataContract, Serializable]
        public class Asset
        {
            [DataMember(EmitDefaultValue = false)]
            public string code { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string key { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string name { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string description { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string status { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string image { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public DateTime? validFrom { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public DateTime? validUntil { get; set; }
        }

        /// <summary>
        /// Codes, GiftCodes, Code and Amount are capitalised, unlike the other members, and their
        /// JSON keys keep that case. Amount is decimal? so that null can be told apart from 0.
        /// </summary>
        [DataContract, Serializable]
        public class Membership
        {
            [DataMember(EmitDefaultValue = false)]
            public string firstName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string lastName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string phoneNumber { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string email { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string gender { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string birthday { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int birthdayMonth { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public bool allowSMS { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public bool allowEmail { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string commonExtId { get; set; }

            /// <summary>
            /// Not nullable, so an unset createdOn holds DateTime.MinValue, which EmitDefaultValue
            /// false then leaves out of the JSON.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public DateTime createdOn { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string status { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public PointsBalance pointsBalance { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public CreditBalance creditBalance { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<Asset> assets { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<string> tags { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public bool main { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<string> Codes { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<string> GiftCodes { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public Customer customer { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public bool register { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string Code { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal? Amount { get; set; }
        }

        /// <summary>
        /// openTime is not nullable, so if it is never set it stays at DateTime.MinValue and is
        /// omitted from the JSON; totalAmount 0 is omitted likewise.
        /// </summary>
        [DataContract, Serializable]
        public class Purchase
        {
            [DataMember(EmitDefaultValue = false)]
            public DateTime openTime { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string transactionId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int totalAmount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string orderType { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string employee { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<Item> items { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<PaymentMean> meansOfPayment { get; set; }
        }

        /// <summary>
        /// One ticket line. Amounts are ints, and a quantity, grossAmount or netAmount of 0 is left
        /// out when written.
        /// </summary>
        [DataContract, Serializable]
        public class Item
        {
            [DataMember(EmitDefaultValue = false)]
            public string lineId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string code { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string name { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int quantity { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int grossAmount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int netAmount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string departmentCode { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string departmentName { get; set; }
        }

        #endregion

        #region Response

        /// <summary>
        /// Per-order state returned inside Response: the order id, the members found, codes and
        /// gift codes, and the benefits, payments and submit-purchase replies.
        /// </summary>
        [DataContract, Serializable]
        public class ComoData
        {

            /// <summary>
            /// Guid.Empty equals the default, so an unset orderId is omitted from the JSON.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid orderId { get; set; }
            /// <summary>
            /// Nullable so it has three states. Null is omitted, while false is still written
            /// because it differs from the nullable's default of null; the initializer only
            /// restates that default.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public bool? processed { get; set; } = null;
            [DataMember(EmitDefaultValue = false)]
            public List<Membership> clients { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<string> codes { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<string> giftCodes { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public GetBenefitsResponse benefits { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<PaymentResponse> payments { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public SubmitPurchaseResponse response { get; set; }
            /// <summary>
            /// A canceled value of false is not written, and an absent key reads back as false.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public bool canceled { get; set; }
            /// <summary>
            /// Kept as an opaque string; nothing in this file computes or checks it.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public string hash { get; set; }
        }




        /// <summary>
        /// The only request type that Call accepts, serialized as a whole by JsonSerializeObject.
        /// </summary>
        [DataContract, Serializable]
        public class Request
        {
            [DataMember(EmitDefaultValue = false)]
            public Customer customer { get; set; }

            /// <summary>
            /// Guid.Empty is the default, so an order that was never set is left out of the JSON.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid order { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string quickRegistrationCode { get; set; }
        }

        /// <summary>
        /// The type that Call parses every reply into; the members a given reply does not contain
        /// keep their defaults (null, false).
        /// </summary>
        [DataContract, Serializable]
        public class Response
        {
            [DataMember(EmitDefaultValue = false)]
            public ComoData data { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<Guid> orders { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public List<Image> images { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public string error { get; set; }
            /// <summary>
            /// The snake_case names are the JSON keys exactly as written, since no DataMember Name
            /// overrides them.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public string phone_pattern { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string phone_text { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string phone_prefix { get; set; }
            /// <summary>
            /// The three flags read back as false whenever their keys are absent.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public bool language_select { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public bool check_identification { get; set; }
            [DataMember(EmitDefaultValue = false)]
            public bool show_violation_of_assets_window { get; set; }

            /// <summary>
            /// UI texts delivered with the response, one property per text.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public StringsData strings { get; set; }
            
            /// <summary>
            /// A nested key and image string pair with DataMember attributes but no DataContract.
            /// </summary>
            public class Image
            {
                [DataMember(EmitDefaultValue = false)]
                public string key { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public string image { get; set; }
                

            }

            /// <summary>
            /// Has no attributes, so each public property maps to a JSON key of the same name,
            /// underscores included. A text missing from the reply stays null.
            /// </summary>
            public class StringsData
            {
                public string Add_coupon { get; set; }

                public string Add_member { get; set; }

                public string App_ID { get; set; }

                public string AskMember { get; set; }

                public string Birthday { get; set; }

                public string Cancel { get; set; }

                public string Change_member { get; set; }
                public string Check_in { get; set; }
                public string Choose { get; set; }
                public string Choose_language { get; set; }
                public string ContinueIdentification { get; set; }

                public string Credit { get; set; }

                public string Custom_ID { get; set; }

                public string Customer_is_not_a_member { get; set; }

                public string Customer_not_found { get; set; }

                public string Delete_guest { get; set; }

                public string Dutch { get; set; }

                public string English { get; set; }

                public string Exchange_points_for_vouchers_of_products_NOT_on_the_ticket { get; set; }

                public string Exchange_points_for_vouchers_of_products_on_the_ticket { get; set; }

                public string French { get; set; }

                public string Gift_List { get; set; }

                public string Member_ID { get; set; }

                public string Member_identification { get; set; }

                public string OK { get; set; }

                public string Phone_number { get; set; }

                public string Please_choose_language { get; set; }

                public string Points { get; set; }

                public string Redeem_Codes { get; set; }

                public string Refresh_gifts { get; set; }

                public string Register { get; set; }

                public string SkipIdentification { get; set; }
                public string Status { get; set; }
                public string Tags { get; set; }

                public string Try_again { get; set; }

                public string Vouchers_of_products_NOT_on_the_ticket { get; set; }

                public string Vouchers_of_products_on_the_ticket { get; set; }
            }
        }

        #endregion
    }

}
