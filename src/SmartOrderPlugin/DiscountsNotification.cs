/*
 * Wraps an array of Discount for serialization; a null array is omitted.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class DiscountsNotification
    {
        [DataMember(EmitDefaultValue = false)]
        public Discount[] Discounts { get; set; }
    }
}
