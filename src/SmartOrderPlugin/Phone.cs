/*
 * A phone entry of a ClientElement. ClientEdit78 passes only PhoneNumber to the host; Id and
 * PhoneType are carried but not passed on.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class Phone
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string PhoneNumber { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string PhoneType { get; set; }
    }
}
