/*
 * Describes one modifier as a data contract with price data, optional bounds, flags and a nested
 * DefAmounts list of further Modif objects, so the contract is recursive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class Modif
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// A zero Price is omitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Price { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<CodePrice> Prices { get; set; }

        /// <summary>
        /// Min and Max are nullable, so null is omitted but an explicit 0 is written, unlike the
        /// plain int members where 0 is dropped.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? Min { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? Max { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Def { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Hide { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Free { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IndepAmnt { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> DefAmounts { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<string> Allerg { get; set; }
    }
}
