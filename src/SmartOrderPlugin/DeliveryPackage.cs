/*
 * Serializable data contract grouping delivery orders, client entries, their two revision
 * counters, a next number and delivery settings into one package.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Resto.Front.Api;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class DeliveryPackage
    {
        [DataMember(EmitDefaultValue = false)]
        public List<DeliveryOrder> deliveries { get; set; }
        /// <summary>
        /// With EmitDefaultValue false, a zero revision or number and a null list or settings are
        /// left out of the serialized data entirely.
        /// </summary>
        [DataMember(Name = "drev", EmitDefaultValue = false)]
        public int DeliveryRevision { get; set; }
        [DataMember(Name = "next", EmitDefaultValue = false)]
        public int NextNumber { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public List<ClientElement> clients { get; set; }
        [DataMember(Name = "crev", EmitDefaultValue = false)]
        public int ClientRevision { get; set; }
        [DataMember(Name = "ds", EmitDefaultValue = false)]
        public DeliverySettings Settings { get; set; }
    }
}
