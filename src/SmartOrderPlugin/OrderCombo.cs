/*
 * Data contract for a combo in an order, linking it to its order, source action, marketing
 * campaign and guest, and carrying its root request items and compound items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable()]
    [DataContract()]
    public class OrderCombo
    {
        [DataMember(EmitDefaultValue = false)] public Guid OrderId { get; set; }
        [DataMember(EmitDefaultValue = false)] public Guid Id { get; set; }
        [DataMember(EmitDefaultValue = false)] public Guid SourceActionId { get; set; }

        [DataMember(EmitDefaultValue = false)] public Guid MarketingCampaignId { get; set; }
        [DataMember(EmitDefaultValue = false)] public string Name { get; set; }
        /// <summary>
        /// With EmitDefaultValue off, an Amount or Price of zero and any empty Guid are left out of
        /// the serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int Amount { get; set; }
        [DataMember(EmitDefaultValue = false)] public decimal Price { get; set; }
        [DataMember(EmitDefaultValue = false)] public Guid GuestId { get; set; }

        [DataMember(EmitDefaultValue = false)] public List<RequestJSON> OrderRootItems { get; set; }
        [DataMember(EmitDefaultValue = false)] public List<CompoundItem> Items { get; set; }
	}
}
