/*
 * Serializable list of SousChefElem entries with a waiter Guid and a revision. An empty Guid, a
 * zero revision or a null list is left out when serialized.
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
    public class SousChefList
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid WaiterId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int Revision { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public List<SousChefElem> SousChef { get; set; }
    }
}
