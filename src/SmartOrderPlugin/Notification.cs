/*
 * Holds one notification (type, time, text, waiter, table and section) for data contract
 * serialization. A null string or a default DateTime is left out of the output because
 * EmitDefaultValue is false.
 */
#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    #endregion

    [Serializable]
    [DataContract]
    public class Notification
    {
        [DataMember(EmitDefaultValue = false)]
        public String Type { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime DateTime { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Msg { get; set; }
        /// <summary>
        /// This has no DataMember, so data contract serialization does not write the waiter id.
        /// </summary>
        public Guid? Waiterid { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Waitername { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Table { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public String Section { get; set; }
        /// <summary>
        /// This also has no DataMember, so the list of received Guids stays out of the contract.
        /// </summary>
        public List<Guid> Received { get; set; }
        
    }
}
