/*
 * Pairs a modifier menu id with an int count; as in the other contracts, a count of 0 is not
 * written and reads back as 0.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class SimpleModifier
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid MenuId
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
