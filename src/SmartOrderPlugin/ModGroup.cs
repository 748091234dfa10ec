/*
 * Holds a named group of Modif entries with Min, Max and Free counts, and refers to further items
 * only by Guid in Children rather than by nested objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class ModGroup
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// A zero Min, Max or Free is omitted when serialized.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int Min { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Max { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> Modifs { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Free { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Guid> Children { get; set; }
    }
}
