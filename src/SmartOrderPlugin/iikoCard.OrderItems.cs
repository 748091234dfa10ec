/*
 * Declares serializable data contracts nested in iikoCard: an order holds an array of OrderItem
 * entries, each item can carry combo details, and ComboGroupInfo and CheckinResponse group items
 * or results. Every member uses EmitDefaultValue = false. A property left at its type's default
 * (null, zero, Guid.Empty, DateTime.MinValue or the first enum member) is left out of the
 * serialized form instead of being written. The types hold no logic and only shape data for a data
 * contract serializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    public partial class iikoCard
    {
        [Serializable]
        [DataContract]
        public sealed class order
        {
            [DataMember(EmitDefaultValue = false)]
            public Guid id { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public OrderItem[] items { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string pointOfSaleGroupName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int number { get; set; }

            /// <summary>
            /// Despite its name, this holds a DateTime rather than text. Left at DateTime.MinValue,
            /// it is dropped from the output.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public DateTime openTimeString { get; set; }

            /// <summary>
            /// Because this is nullable, only null counts as the default, so an order with no close
            /// time has no member at all.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public DateTime? closeTimeString { get; set; }
        }

        [Serializable]
        [DataContract]
        public sealed class OrderItem
        {
            [DataMember(EmitDefaultValue = false)]
            public Guid id { get; set; }

            /// <summary>
            /// Only null is omitted here. A set value is still written even when it equals
            /// Guid.Empty, because the nullable's default is null.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid? parentId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public ComboItemInformation comboInformation { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int number { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string productCode { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string productName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string name { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal price { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal amount { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public decimal sum { get; set; }

            /// <summary>
            /// A value of 0 is omitted because 0 is the decimal default, so a missing member reads
            /// back as 0.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public decimal sumAfterDiscount { get; set; }

            /// <summary>
            /// Unlike sumAfterDiscount, 0m here is still written, because only null counts as the
            /// default. For example, 0m is emitted but null is not.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public decimal? sumAfterAllDiscounts { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string comment { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public DateTime? printTimeString { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string productCategory { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string size { get; set; }

            /// <summary>
            /// OrderItem is the enum's zero value, so an item of that type is omitted and reads
            /// back as OrderItem.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public ItemType itemType { get; set; }
            
            [Serializable]
            [DataContract]
            public class ComboItemInformation
            {
                /// <summary>
                /// Each Guid here is omitted when it is Guid.Empty, so an unset combo link leaves
                /// no member behind.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid comboId { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public Guid comboSourceId { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public Guid groupId { get; set; }
            }

            /// <summary>
            /// Members take the values 0 to 3 in declaration order. Inserting or reordering members
            /// changes those values wherever the number is used.
            /// </summary>
            public enum ItemType
            {
                OrderItem,
                CompoundComponent,
                Modifier,
                CommonModifier
            }
        }

        [Serializable]
        [DataContract]
        public class ComboGroupInfo
        {
            [DataMember(EmitDefaultValue = false)]
            public Guid comboGroupId { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public OrderItem[] orderItemWithModifiers { get; set; }
        }

        [Serializable]
        [DataContract]
        public class CheckinResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public UpdateResponse checkinResult { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public ClientElement client { get; set; }

            /// <summary>
            /// A ResultSum of 0 is omitted from the output, like every other default value in these
            /// types.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public decimal ResultSum { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public List<Discount> Discounts { get; set; }
        }

        public sealed partial class UserData
        {
            public sealed partial class ReferrerInfo
            {
                [DataMember(EmitDefaultValue = false)]
                public string phone { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public string email { get; set; }
            }

            // ReSharper disable once IdentifierTypo
            public enum Sex
            {
                /// <summary>
                /// notDefined has the value zero, so it is the default of any Sex field.
                /// </summary>
                notDefined,
                male,
                female
            }
        }
    }
}
