/*
 * Holds one part of a compound item: a Guid, a string Id, a menu id, and that part's own simple
 * and group modifier lists, serialized like CompoundItem so default-valued members are omitted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class CompoundItemComponent
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Guid
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public string Id
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid MenuId
        {
            get;
            set;
        }

        /// <summary>
        /// Only a null list is omitted; an empty list is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<SimpleModifier> SimpleMods
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public List<GroupModifier> GroupMods
        {
            get;
            set;
        }
    }

}
