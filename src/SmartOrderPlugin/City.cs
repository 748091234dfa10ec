/*
 * Describes a city as serializable data with an identifier, a name and an active flag. The
 * implicit conversion from string lets a bare name stand wherever a City is expected.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class City
    {
        private Guid id;
        private string name;
        private bool isActive;

        /// <summary>A host street's city is its name: OrderDataExchange.GetStreet assigns it to Street.City.</summary>
        public static implicit operator City(string name) => name == null ? null : new City { Name = name };

        [DataMember(EmitDefaultValue = false)]
        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// A City converted from a name keeps IsActive false and Id Guid.Empty, and both are
        /// defaults. Only Name is emitted for it, so it serializes with a single Name member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }
    }
}
