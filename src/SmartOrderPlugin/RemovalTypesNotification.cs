/*
 * Holds a list of RemovalType values as a data contract; a null list is left out when serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class RemovalTypesNotification
    {
        [DataMember(EmitDefaultValue = false)]
        public List<RemovalType> RemovalTypes { get; set; }
    }
}
