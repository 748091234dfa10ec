/*
 * Holds one banquet reservation as a flat data contract for serialization. It carries identifiers,
 * the tables, the client, timing, guest count, status and a comment. Every member is marked so
 * that it is left out of the output while it holds its type's default value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
    /// <summary>
    /// No member sets a Name, so each serialized element takes its property name exactly as
    /// written, lowercase included, and renaming a property changes the serialized form.
    /// </summary>
    [Serializable, DataContract]
    public class BanquetElement
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid guid { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public Guid orderid { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public decimal resultsum { get; set; } = default(decimal);

        [DataMember(EmitDefaultValue = false)]
        public string sectname { get; set; } = default(string);

        /// <summary>
        /// A null list is left out, but an empty list is not the default and is written as an empty
        /// element.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<Guid> tables { get; set; } = default(List<Guid>);

        [DataMember(EmitDefaultValue = false)]
        public List<int> tablenums { get; set; } = default(List<int>);

        [DataMember(EmitDefaultValue = false)]
        public Guid clientid { get; set; } = default(Guid);

        [DataMember(EmitDefaultValue = false)]
        public ClientElement client { get; set; } = default(ClientElement);

        [DataMember(EmitDefaultValue = false)]
        public DateTime estimatedstarttime { get; set; } = default(DateTime);

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan duration { get; set; } = default(TimeSpan);

        [DataMember(EmitDefaultValue = false)]
        public DateTime? guestscomingtime { get; set; } = default(DateTime?);

        /// <summary>
        /// A count of zero is not written, and a reader gets 0 back, so zero guests and a missing
        /// count look the same.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int guestscount { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public bool shouldremind { get; set; } = default(bool);

        /// <summary>
        /// The enum member whose value is zero is the default, so a reservation in that status
        /// carries no status element at all.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ReserveStatus status { get; set; } = default(ReserveStatus);

        [DataMember(EmitDefaultValue = false)]
        public string comment { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public Guid ordertype { get; set; } = default(Guid);
    }
}
