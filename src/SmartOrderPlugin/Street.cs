/*
 * Describes a street as serializable data nested inside Address, linking it to its City and
 * carrying an external identifier, a district and a country. The properties only store and return
 * their fields.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class Street
    {
        private Guid id;
        private string name;
        private bool isActive;
        private City city;
        private string externalId;
        private string district;
        private string country;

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
        /// False is bool's default, so an inactive street writes no IsActive member at all. A
        /// reader cannot tell it from a street whose flag was never sent, because both deserialize
        /// as false.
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
        /// <summary>
        /// City is serialized as a nested object. Assigning a string here goes through City's
        /// implicit conversion, and a null string yields a null City, which is then omitted from
        /// the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public City City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string ExternalId
        {
            get
            {
                return externalId;
            }
            set
            {
                externalId = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string District
        {
            get { return district; }
            set { district = value; }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Country
        {
            get { return country; }
            set { country = value; }
        }
    }
}
