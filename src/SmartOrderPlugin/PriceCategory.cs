/*
 * Data contract describing a price category with a deletion flag, a code and a manual-apply
 * setting.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class PriceCategory
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Deleted { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Code { get; set; }

        /// <summary>
        /// This is nullable so that false is still written and only null is omitted, whereas
        /// Deleted=false is dropped.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? CanApplyManually { get; set; }
    }
}
