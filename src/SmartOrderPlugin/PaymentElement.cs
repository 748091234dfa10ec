/*
 * Describes one payment as a data contract for serialization. It carries the payment type, the
 * amount, flags, limits, status and an optional guest. Each member is skipped in the output while
 * it equals its type's default, so unset and default values serialize identically.
 */
using System;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class PaymentElement
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Guid { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public Guid Typeid { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; } = default(string);

        /// <summary>
        /// False is the default for a bool, so this flag and the other bool members are written
        /// only when true.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Preliminary { get; set; } = default(bool);

        /// <summary>
        /// A zero sum is omitted rather than written as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Sum { get; set; } = default(decimal);

        [DataMember(EmitDefaultValue = false)]
        public string AddData { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public bool IsCash { get; set; } = default(bool);

        [DataMember(EmitDefaultValue = false)]
        public int Kind { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public bool Combinable { get; set; } = default(bool);

        [DataMember(EmitDefaultValue = false)]
        public Guid DonationId { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public bool IsPrepay { get; set; } = default(bool);

        /// <summary>
        /// The default of decimal? is null, so null is omitted but an explicit 0 is still written.
        /// For example, MinSum = 0 appears in the output, while MinSum = null does not.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? MinSum { get; set; } = default(decimal?);

        [DataMember(EmitDefaultValue = false)]
        public decimal? MaxSum { get; set; } = default(decimal?);

        [DataMember(EmitDefaultValue = false)]
        public PaymentStatus Status { get; set; } = default(PaymentStatus);

        [DataMember(EmitDefaultValue = false)]
        public string SbpUri { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public bool IsDiscount { get; set; } = default(bool);

        /// <summary>
        /// Here the default is null rather than Guid.Empty, so an empty Guid value is still
        /// serialized, unlike the non-nullable Guid members above.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid? GuestId { get; set; } = default(Guid?);
    }
}
