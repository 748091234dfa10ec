/*
 * Data contract carrying a list of old-to-new Guid pairs. Because EmitDefaultValue is off, a null
 * list is left out of the serialized output.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable()]
    [DataContract()]
    public class ChangedGuids
    {
        [DataMember(EmitDefaultValue = false)] public List<ChangedGuid> Guids { get; set; }

        public class ChangedGuid
        {
            [DataMember(EmitDefaultValue = false)] public Guid Old { get; set; }
            [DataMember(EmitDefaultValue = false)] public Guid New { get; set; }
        }
    }
}
