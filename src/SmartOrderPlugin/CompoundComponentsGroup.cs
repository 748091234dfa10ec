/*
 * A component set for a compound item. A false IsMandatory or a null Components list is left out
 * when serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class CompoundComponentsGroup
    {
        [DataMember(EmitDefaultValue = false)]
        public bool IsMandatory { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Component> Components { get; set; }
    }
}
