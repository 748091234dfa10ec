using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    /// <summary>
    /// A Revision of 0 is omitted from the output, so readers must treat a missing Revision as 0
    /// rather than as an error.
    /// </summary>
    [Serializable, DataContract]
    public class RemainingAmounts
    {
        /// <summary>
        /// История изменений (Для получения только последних изменений)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int Revision { get; set; }

        /// <summary>
        /// Список остатков для всех выбранных блюд и цен
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<RemainingAmount> Amounts { get; set; }
    }
}
