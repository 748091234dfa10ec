#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;
    using Resto.Front.Api.Data.Payments;
    using System.Runtime.Serialization;
    using static SmartOrderPlugin.iikoCard;
    using static SmartOrderPlugin.ComoPlugin;

    #endregion

    [Serializable]
    [DataContract]
    public class OrderPackage
    {
        /// <summary>
        /// EmitDefaultValue false omits null parts, so a package may carry only some of the four.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public DeliveryOrder Order { get; set; }
        [DataMember(EmitDefaultValue=false)]
        public RemainingAmounts StopList { get; set; }
        /// <summary>
        /// Property named like the iikoCard class; references to iikoCard types inside this
        /// class resolve to the property first.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public UpdateResponse iikoCard { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public ComoData Como { get; set; }
    }
}
