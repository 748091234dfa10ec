/*
 * Serializable remaining decimal amount for one Guid-identified entry, listed inside
 * RemainingAmounts. A zero Remain is left out of the output.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class RemainingAmount
    {
        /// <summary>
        /// Id цены 
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        /// <summary>
        /// Остаток цены
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Remain { get; set; }
    }
}
