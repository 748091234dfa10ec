/*
 * Describes one discount as a serializable data contract holding its identity and name, flags for
 * how it may be applied, a percent and a sum, an optional minimum sum, price categories and
 * per-order-item sums in a nested type. It has no behavior of its own, so callers set and read the
 * properties directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class Discount
    {
        /// <summary>
        /// EmitDefaultValue = false on every member leaves out default values such as Guid.Empty,
        /// false, 0 or null when serializing. Readers must treat a missing member as its default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public String Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Deleted { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsActive { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsAutomatic { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CanApplyManually { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CanApplyByCardNumber { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool DiscountByFlexibleSum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CanApplyByDiscountCard { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CanApplySelectively { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsSelectivelyApplied { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public decimal DiscountSum { get; set; }

        /// <summary>
        /// Each entry pairs an order item id with the sum for that item.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<DiscountSumByOrderItemId> DiscountByItems { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Fixed { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Nullable, so an unset minimum stays distinct from a minimum of zero.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? MinSum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal Percent { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string[] PriceCategories { get; set; }

        public class DiscountSumByOrderItemId
        {
            public Guid OrderItemId { get; set; }
            public decimal Sum { get; set; }
        }
    }
}
