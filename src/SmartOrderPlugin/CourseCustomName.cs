/*
 * Pairs a Front API order item course with a custom name; both properties carry DataMember
 * attributes that omit default values.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    public class CourseCustomName
    {
        [DataMember(EmitDefaultValue = false)]
        public OrderItemCourse Course { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
    }
    }
