/*
 * One component of a compound item. Product is typed as object, and the KnownType attributes let
 * the data contract serializer write and read it as either a Product or a Group.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Product holds a Product or, for a component given by a product group, a Group.
    /// </summary>
    [Serializable, DataContract]
    [KnownType(typeof(Product))]
    [KnownType(typeof(Group))]
    public class Component
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        /// <summary>
        /// Any type other than the two known types fails when serialized.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public object Product { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Product ModifierProduct { get; set; }

        /// <summary>
        /// Like every member here, a zero amount or a false flag is omitted on output and reads
        /// back as that default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal DefaultAmount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal AmountIncrement { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int DefaultAmountIncrementsCount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool LimitAmount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal AmountLimit { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal Amount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int AmountIncrementsCount { get; set; }
    }
}
