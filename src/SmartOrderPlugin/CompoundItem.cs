/*
 * Describes an order item for serialization: ids tying it to an order and a guest, a quantity, a
 * course, a size, its own modifier lists, an optional comment, and two nested
 * CompoundItemComponent parts, Primary and Secondary, each with its own menu id and modifier
 * lists. Every member is a public auto-property marked as a data member with EmitDefaultValue set
 * to false. So any value left at its type's default (Guid.Empty, zero or null) is left out of the
 * serialized data, and after reading it back the property holds that default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class CompoundItem
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid OrderId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid GuestId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid Guid
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid NewGuid
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public string Id
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid MenuId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid GroupId
        {
            get;
            set;
        }

        /// <summary>
        /// Count is decimal, while the modifier counts are int, so a fractional quantity such as
        /// 0.5 survives serialization; a count of exactly 0 is omitted and reads back as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Count
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public OrderItemCourse Course
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid SizeId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public List<SimpleModifier> SimpleMods
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public List<GroupModifier> GroupMods
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public CompoundItemComponent Primary
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public CompoundItemComponent Secondary
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public string Comment
        {
            get;
            set;
        }
    }
}
