/*
 * Serializable pair of a string code and a decimal price, written under the short names "c" and
 * "p". A null code or a zero price is left out of the output.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class CodePrice
    {
        /// <summary>
        /// Id источника
        /// </summary>
        [DataMember(Name = "c", EmitDefaultValue = false)]
        public string Code { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        [DataMember(Name = "p", EmitDefaultValue = false)]
        public decimal Price { get; set; }

    }
}
