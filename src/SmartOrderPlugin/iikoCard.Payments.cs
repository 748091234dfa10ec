/*
 * Defines the data contracts for loyalty-card payments: the campaign info a card offers, a request
 * for the payment programs available to an order, a payment request that debits wallets, and a
 * cancel request. The payment-related types are nested in iikoCard and go through DataContract
 * serialization. Because members are marked EmitDefaultValue = false, any value left at its type
 * default (Guid.Empty, 0, null, DateTime.MinValue, the zero enum member) is left out of the
 * written output. The campaign info can copy itself through a serializer round trip.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using Resto.Front.Api;
using System.Xml.Serialization;
using Resto.Front.Api.UI;


namespace SmartOrderPlugin
{
    /// <summary>Выполняет операции с картами лояльности</summary>
    public partial class iikoCard
    {
        /// <summary>Информация по картам програм лояльности</summary>
        public sealed partial class UpdateResponse
        {
            public sealed partial class ApplicableMarketingCampaignInfo
            {
                /// <summary> Идентификатор программы</summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid id { get; set; }
                /// <summary>Идентификатор кошелька</summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid walletId { get; set; }
                /// <summary>Название программы</summary>
                [DataMember(EmitDefaultValue = false)]
                public string programName { get; set; }
                /// <summary>Тип программы</summary>
                [DataMember(EmitDefaultValue = false)]
                public ProgramType programType { get; set; }
                /// <summary>Лимит суммы возможной оплаты с карты</summary>
                [DataMember(EmitDefaultValue = false)]
                public PaymentLimit paymentLimit { get; set; }
                /// <summary>Возможность пополнения баланса карты</summary>
                [DataMember(EmitDefaultValue = false)]
                public Refill refill { get; set; }
                /// <summary>Приоритет срабатывания программы</summary>
                [DataMember(EmitDefaultValue = false)]
                public int order { get; set; }
                /// <summary>
                /// When left at DateTime.MinValue this is not written, so a reader that gets no
                /// start date sees MinValue again.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public DateTime startDate { get; set; }
                [DataMember(EmitDefaultValue = false)]
                public DateTime endDate { get; set; }
                /// <summary>2 deposit, 3 bonus</summary>
                [DataMember(EmitDefaultValue = false)]
                public int giftofferdiscountratetype { get; set; }
                /// <summary>An independent copy made by a DataContract round trip.</summary>
                public ApplicableMarketingCampaignInfo DeepCopy()
                {
                    // A new serializer is built for each call. The nested PaymentLimit and Refill
                    // contracts go through it too, so the copy gets its own nested instances and
                    // shares no references with the source.
                    var serializer = new DataContractSerializer(typeof(ApplicableMarketingCampaignInfo));
                    using (var stream = new System.IO.MemoryStream())
                    {
                        // Members at their defaults are skipped on write, for example order 0 or
                        // programType Money (the zero member). The read brings back those same
                        // defaults, so the copy still matches the source.
                        serializer.WriteObject(stream, this);
                        // Writing leaves the position at the end of the stream. ReadObject must
                        // start from 0, or it finds no data to read.
                        stream.Position = 0;
                        // Refill.sum has a private setter, but the serializer still fills it
                        // during the read, so the copied refill sum keeps its value.
                        return (ApplicableMarketingCampaignInfo)serializer.ReadObject(stream);
                    }
                }
                public ApplicableMarketingCampaignInfo()
                {
                }
                /// <summary>
                /// Each limit set to 0 is omitted on write. A limit of minSum 0 and maxSum 500
                /// serializes only maxSum.
                /// </summary>
                [DataContract, Serializable]
                public sealed class PaymentLimit
                {
                    /// <summary> Минимальная сумма оплаты</summary>
                    [DataMember(EmitDefaultValue = false)]
                    public decimal minSum { get; set; }
                    /// <summary> Максимальная сумма оплаты</summary>
                    [DataMember(EmitDefaultValue = false)]
                    public decimal maxSum { get; set; }
                    public PaymentLimit()
                    {
                    }
                }
                /// <summary>
                /// sum can only be set inside the class or by deserialization, so callers read the
                /// refill amount but cannot assign it.
                /// </summary>
                [DataContract, Serializable]
                public sealed class Refill
                {
                    ///<summary>Сумма пополнения</summary>
                    [DataMember(EmitDefaultValue = false)]
                    public decimal sum { get; private set; }
                    public Refill()
                    {
                    }
                }
                /// <summary> Тип программы</summary>
                public enum ProgramType
                {
                    /// <summary> С оплатой по деньгам</summary>
                    Money,
                    /// <summary> С оплатой бонусами</summary>
                    Bonus,
                    /// <summary> Скидка продуктом</summary>
                    Product
                }
            }
        }

        /// <summary>
        /// The body is wrapped in a single request member, so the serialized payload has an outer
        /// request element around the order fields.
        /// </summary>
        [DataContract, Serializable]
        public class GetPaymentsRequest
        {
            /// <summary>Запрос вычисления доступных программ оплаты заказа лояльности</summary>
            [DataMember(EmitDefaultValue = false)]
            public Request request { get; set; } 
            /// <summary>
            /// If paymentMarketingCampaigns is null, or discountsMode is at its zero member, that
            /// field is dropped from the request.
            /// </summary>
            [DataContract, Serializable]
            public class Request
            {
                /// <summary> Идентификатор заказа</summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid orderId { get; set; }
                /// <summary> Набор выбранных карт оплаты</summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid[] paymentMarketingCampaigns { get; set; }
                /// <summary> Метод скидки</summary>
                [DataMember(EmitDefaultValue = false)]
                public DiscountsMode discountsMode { get; set; }
            }
        }
    
    /// <summary>
    /// PayRequest sits inside iikoCard despite its indentation, so outside code refers to it as
    /// iikoCard.PayRequest.
    /// </summary>
    [DataContract, Serializable]
    public class PayRequest
    {
        /// <summary> Запрос на оплату заказа лояльности</summary>
        [DataMember(EmitDefaultValue = false)]
        public Request request { get; set; } 
        /// <summary>
        /// transactionId left at Guid.Empty is not sent, so each pay request needs an explicitly
        /// assigned transaction id for that id to appear.
        /// </summary>
        [DataContract, Serializable]
        public class Request
        {
            /// <summary> Идентификатор заказа</summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid orderId { get; set; }
            /// <summary> Идентификатор транзакции</summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid transactionId { get; set; }
            /// <summary> Набор выбранных карт оплаты</summary>
            [DataMember(EmitDefaultValue = false)]
            public WalletPayment[] payments { get; set; }
            /// <summary>
            /// A wallet entry with sum 0 is written with walletId only. A null payments array omits
            /// the list entirely.
            /// </summary>
            [DataContract, Serializable]
            public class WalletPayment
            {
                /// <summary> Идентификатор кошелька</summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid walletId { get; set; }
                /// <summary> Сумма списания по кошельку</summary>
                [DataMember(EmitDefaultValue = false)]
                public decimal sum { get; set; }
            }
        }
    }

    [DataContract, Serializable]
    public partial class CancelPayRequest
    {
        /// <summary> Запрос на отмену оплаты заказа лояльности</summary>
        [DataMember(EmitDefaultValue = false)]
        public Request request { get; set; } 
        /// <summary>
        /// The request member starts as null and, while null, is not written, so a cancel request
        /// built with this constructor has no body until request is assigned.
        /// </summary>
        public CancelPayRequest()
        {
        }
    }
    }
}
