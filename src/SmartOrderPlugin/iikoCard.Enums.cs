/*
 * Declares two enums nested in the partial iikoCard class: a serializable search scope whose
 * values are distinct powers of two, and a discounts mode.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    public partial class iikoCard
    {
        [Serializable]
        [DataContract]
        public enum SearchScope
        {
            [EnumMember]
            phone = 1,
            [EnumMember]
            cardNumber = 2,
            [EnumMember]
            cardTrack = 4,
            [EnumMember]
            idfindface = 32,
            /// <summary>
            /// Internal takes 8 though declared last, so declaration order differs from numeric
            /// order.
            /// </summary>
            [EnumMember]
            Internal = 8
        }
        public enum DiscountsMode
        {
            None,
            FixDiscounts
        }
    }
}
