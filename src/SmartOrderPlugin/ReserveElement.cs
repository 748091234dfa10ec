/*
 * Data contract for one reservation: id, table ids, reservation time, hold duration and a note,
 * serialized under one-letter keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
	public class ReserveElement
	{
        [DataMember(Name = "g", EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(Name = "t", EmitDefaultValue = false)]
        public List<Guid> TableIds { get; set; }

        [DataMember(Name = "e", EmitDefaultValue = false)]
        public DateTime ReservedAt { get; set; }

		/// <summary>
		/// A zero hold duration is omitted on output, as is any other default member.
		/// </summary>
		[DataMember(Name = "d", EmitDefaultValue = false)]
		public TimeSpan HoldDuration { get; set; }

        [DataMember(Name = "c", EmitDefaultValue = false)]
        public string Note { get; set; }
    }
}
