/*
 * Serializable description of one size of a product. It carries naming and menu-ordering data, a
 * portion code and name, a multiplier, and pricing both as a single Price and as a nested list of
 * ProductPrice entries. Any member holding its default value is left out of the output.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class ProductSize
    {
        #region Properties

        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string KitchenName { get; set; }

        /// <summary>
        /// A zero MenuIndex is not written, so an absent index reads back as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Int32 MenuIndex { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<ProductPrice> ProductPrices { get; set; }

        /// <summary>
        /// Written only when true.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsDefault { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal Multiplier { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string PortionCode { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string PortionName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal Price { get; set; }

        #endregion
    }
}
