/*
 * Describes a compound item as a data contract: an id, a name, flags, a scale id, four lists of
 * Modif entries and two lists of CompoundComponentsGroup, serialized only through the
 * DataMember-marked properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable, DataContract]
    public class CompoundItemTemplate
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Because EmitDefaultValue is false, a false value here is left out of the output, so
        /// readers must treat a missing member as false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool AllowProductsCombining { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid ScaleId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> ModGroupCommon { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> ModGroupSplittable { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> ModifCommon { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Modif> ModifSplittable { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int SortIndex { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<CompoundComponentsGroup> MandatoryComponentsGroups { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<CompoundComponentsGroup> OptionalComponentsGroups { get; set; }
    }
}
