/*
 * Describes a named scale with a default size id, two ProductSize lists and a linked Product.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class ProductScale
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid DefaultSizeId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<ProductSize> ProductSizes { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Product Product { get; set; }

        /// <summary>
        /// A new instance starts with an empty Sizes list; because it is not null, that empty list
        /// is still written despite EmitDefaultValue being false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<ProductSize> Sizes { get; set; } = new List<ProductSize>();
    }
}
