/*
 * An accounting category with its Id, its Name and a map from group ids to names. Groups starts as
 * an empty, non-null map, so it is written as empty unless it is set to null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class AccountingCategory
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Dictionary<Guid, string> Groups { get; set; } = new Dictionary<Guid, string>();
    }
}
