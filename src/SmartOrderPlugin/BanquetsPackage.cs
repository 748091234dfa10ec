/*
 * Data contract pairing banquet and client lists, each with its own revision number.
 * EmitDefaultValue is off, so null lists and zero revisions are left out of the serialized form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class BanquetsPackage
    {
        [DataMember(EmitDefaultValue = false)]
        public List<BanquetElement> banquets { get; set; }

        [DataMember(Name = "brev", EmitDefaultValue = false)]
        public int BanquetsRevision { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<ClientElement> clients { get; set; }

        [DataMember(Name = "crev", EmitDefaultValue = false)]
        public int ClientsRevision { get; set; }
    }
}
