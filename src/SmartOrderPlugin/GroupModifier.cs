/*
 * Records a modifier taken from a group as a menu id, a group id and an int count; a zero count or
 * a Guid.Empty id is not written when serialized.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class GroupModifier
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid MenuId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid GroupId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public int Count
        {
            get;
            set;
        }
    }
}
