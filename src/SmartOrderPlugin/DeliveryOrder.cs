/*
 * Holds a delivery order as an extension of Order and reads it back from JSON. Every member uses
 * EmitDefaultValue = false, so on writing, nulls and default values such as false, Guid.Empty,
 * DateTime.MinValue or a zero TimeSpan are left out of the output. On reading, absent members stay
 * at their defaults. FromJSON is the single entry point that turns a UTF-8 JSON string into an
 * instance, using the JsonSettings object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Resto.Front.Api.Data.Brd;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Both attributes are present, so the type can be handled by the data-contract serializers and
    /// by serializers that require SerializableAttribute; only members marked DataMember take part
    /// in the data-contract path.
    /// </summary>
    [DataContract]
    [Serializable]
    public class DeliveryOrder : Order
    {
        [DataMember( EmitDefaultValue = false )]
        public Guid? SourceId { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? ActualDeliverTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? DeliveryCloseTime { get; set; }
        
        [DataMember( EmitDefaultValue = false )]
        public DateTime? PredictedCookingCompleteTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? PredictedDeliveryTime { get; set; }

        /// <summary>
        /// Since false is the default, a false value is never written, and a reader that finds the
        /// member missing gets false as well.
        /// </summary>
        [DataMember( EmitDefaultValue = false )]
        public bool IsPrintedBillActual { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public TimeSpan? Duration { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string CafeAddress { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public bool HasProblem { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string ProblemComment { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public bool SplitBetweenPersons { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public double? Latitude { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public double? Longitude { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public int? IndexInCourierRoute { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public bool IsCustomerAuthorizedInIikoBiz { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string CustomApiData { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? SendTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public TimeSpan? ExpectedDuration { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? PrintTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? ConfirmTime { get; set; }

        /// <summary>
        /// DeliveryId is a plain Guid, not nullable, so Guid.Empty is dropped on output and comes
        /// back as Guid.Empty when the member is absent.
        /// </summary>
        [DataMember( EmitDefaultValue = false )]
        public Guid DeliveryId { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public ClientElement Client { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public User Courier { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public User DeliveryOperator { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public bool IsCourierSelectedManually { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DeliveryStatus DeliveryStatus { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DeliveryCancelCause CancelCause { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string CancelComment { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? CancelTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string Phone { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string Email { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string ClientName { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string Comment { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public Address Address { get; set; }

        /// <summary>
        /// CreateTime and ExpectedDeliverTime are non-nullable, so a value of DateTime.MinValue is
        /// omitted on output and restored as MinValue on input, with no way to tell it apart from a
        /// missing value.
        /// </summary>
        [DataMember( EmitDefaultValue = false )]
        public DateTime CreateTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime ExpectedDeliverTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public DateTime? CookingFinishTime { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public Guid? MovedDeliveryId { get; set; }

        [DataMember( EmitDefaultValue = false )]
        public string Content { get; set; }

        /// <summary>
        /// The data-contract serializer does not run constructors or property initializers, so this
        /// list is null rather than empty when the JSON has no NewItems member.
        /// </summary>
        [DataMember( EmitDefaultValue = false )]
        public List<ClientRequest> NewItems { get; set; }

        /// <summary>
        /// A null json makes Encoding.GetBytes throw ArgumentNullException, and malformed JSON
        /// makes ReadObject throw SerializationException; neither is caught here.
        /// </summary>
        public static DeliveryOrder FromJSON(string json)
        {
            // The bytes are wrapped in a MemoryStream, which the using block disposes after
            // ReadObject has finished. ReadObject returns object, hence the cast to DeliveryOrder.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (DeliveryOrder)new DataContractJsonSerializer(typeof(DeliveryOrder), JsonSettings).ReadObject(ms);
        }
    }
}
