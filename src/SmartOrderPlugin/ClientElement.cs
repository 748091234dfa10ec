/*
 * The client record exchanged with devices. ClientEdit78 reads it from request JSON to create or
 * change a host client and passes Phones, Emails and Addresses on, each of which may be null.
 * Members at their default value are omitted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class ClientElement
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Phone> Phones { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Email> Emails { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Address> Addresses { get; set; }
    }
}
