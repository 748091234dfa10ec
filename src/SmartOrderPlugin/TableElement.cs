/*
 * Describes one table and its order as a data contract: Guids and numbers for table and order,
 * seats, guests, status, courses, opening time, sums, waiter, banquet window, check-in, client,
 * card and paid flag. Every member sets EmitDefaultValue to false, so any member at its type's
 * default (Guid.Empty, zero, false, null, DateTime.MinValue) is left out of the serialized output
 * and reads back as that default.
 */
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class TableElement
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Guid { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public Guid Orderid { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int Tabnumb { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int Ordnumb { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int Seats { get; set; }
        /// <summary>
        /// A status equal to the enum's zero value is omitted from output like any other default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TableStatus Type { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public List<int> Courses { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int Guests { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime Opened { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public decimal Sum { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public decimal FullSum { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Waiter { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool IsBanquet { get; set; }
        /// <summary>
        /// Nullable, so an unset banquet time is null and omitted, whereas an unset Opened is
        /// DateTime.MinValue.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? BanquetTime { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? BanquetTill { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool CheckIn { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public ClientStatus Client { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Card { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool IsPaid { get; set; }
    }
}
