/*
 * Declares serializable request and response shapes, nested in iikoCard, for cancelling a payment,
 * pricing combo products, checking combo groups and reading an authorization result with customer
 * data. Every member carries [DataMember] with EmitDefaultValue = false, so a null, zero, default
 * Guid or default enum value is left out of the serialized output instead of being written. The
 * combo request types nest an inner Request under a single "request" member, which puts the
 * payload one level below the wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    #region DataContracts
    public partial class iikoCard
    {
        public partial class CancelPayRequest
        {
            [Serializable]
            [DataContract]
            public class Request
            {
                /// <summary>
                /// Because EmitDefaultValue is false, a default Guid here is dropped from the
                /// payload rather than sent.
                /// </summary>
                [DataMember(EmitDefaultValue = false)]
                public Guid orderId { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public Guid transactionId { get; set; }
            }
        }

        [Serializable]
        [DataContract]
        public class ComboProductPriceRequest
        {
            [Serializable]
            [DataContract]
            public class Request
            {
                [DataMember(EmitDefaultValue = false)]
                public Guid comboSourceActionId { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public ComboGroupInfo group { get; set; }
            }

            /// <summary>
            /// The inner Request travels under this one member, and leaving it null omits it
            /// entirely.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Request request { get; set; }
        }

        [Serializable]
        [DataContract]
        public class ComboCheckAndPriceRequest
        {
            [Serializable]
            [DataContract]
            public class Request
            {
                [DataMember(EmitDefaultValue = false)]
                public Guid comboSourceActionId { get; set; }

                [DataMember(EmitDefaultValue = false)]
                public ComboGroupInfo[] groups { get; set; }
            }

            [DataMember(EmitDefaultValue = false)]
            public Request request { get; set; }
        }

        [Serializable]
        [DataContract]
        public sealed class ComboCheckAndPriceResponse
        {
            /// <summary>
            /// A price of 0 is not emitted, so after deserialization a missing price and a real
            /// zero both read as 0.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public decimal price { get; set; }

            /// <summary>
            /// If the payload has no ids, this stays null rather than empty, so callers must handle
            /// null.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Guid[] incorrectlyFilledGroups { get; set; }
        }

        [Serializable]
        [DataContract]
        public sealed class AuthorizeResponse
        {
            [DataMember(EmitDefaultValue = false)]
            public string cardNumber { get; set; }
            
            [DataMember(EmitDefaultValue = false)]
            public string cardTrack { get; set; }
            
            [DataMember(EmitDefaultValue = false)]
            public UserData userData { get; set; }
        }

        [Serializable]
        [DataContract]
        public sealed partial class UserData
        {
            [Serializable]
            [DataContract]
            public sealed partial class ReferrerInfo
            {
                /// <summary>
                /// These fields have no [DataMember], so data-contract serialization neither reads
                /// nor writes them.
                /// </summary>
                private string textBackingOne;
                private string textBackingTwo;

                [DataMember(EmitDefaultValue = false)]
                public string fullName { get; set; }
            }

            [DataMember(EmitDefaultValue = false)]
            public string name { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string lastName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string fullName { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public string phone { get; set; }

            /// <summary>
            /// Nullable, so a missing birthday stays null instead of DateTime.MinValue, and a null
            /// value is omitted on write.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public DateTime? birthday { get; set; }

            /// <summary>
            /// The enum's default value is omitted on write, and an absent member deserializes back
            /// to that default.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public Sex sex { get; set; }

            /// <summary>
            /// Null when the payload carries no referrer.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            public ReferrerInfo referrer { get; set; }
        }
    }
    #endregion
}
