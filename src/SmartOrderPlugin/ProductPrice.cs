/*
 * Serializable price entry for one Guid-identified item: a base price, a list of CodePrice entries
 * keyed by code, and a disabled flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class ProductPrice
    {
        #region Properties

        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal Price { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<CodePrice> Prices { get; set; }
        
        /// <summary>
        /// Written only when true, since false is its default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Disabled { get; set; }

        #endregion
    }
}
