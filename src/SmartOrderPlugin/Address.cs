/*
 * Holds an address as plain mutable data, with nested Region and Street objects plus free-text
 * parts, in a shape that both the data-contract serializer and the [Serializable] field-based
 * formatters can handle. Every property only passes its value through to a private field. Nothing
 * here validates or normalizes a value, so callers must fill and check them.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Only members marked [DataMember] enter the data contract. None of them sets Order or Name,
    /// so members are written alphabetically under their property names, and renaming a property
    /// changes the serialized format.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Address
    {
        /// <summary>
        /// [Serializable] formatters store private fields by name, so renaming a field breaks
        /// reading of data that was written before the rename.
        /// </summary>
        private Region region;
        private Street street;
        private string house;
        private string building;
        private string flat;
        private string entrance;
        private string floor;
        private string doorphone;
        private string index;
        private string externalCartographyId;
        private string additionalInfo;
        private Guid id;
        private string room;
        private string comment;

        /// <summary>
        /// With EmitDefaultValue = false, a null Region is left out of the output entirely and
        /// reads back as null, so consumers must handle an address with no region.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Region Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public Street Street
        {
            get
            {
                return street;
            }
            set
            {
                street = value;
            }
        }
        /// <summary>
        /// House, Building, Flat and the other parts are strings rather than numbers, so any text
        /// passes through unchanged. A null part is omitted when serialized, but an empty string is
        /// still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string House
        {
            get
            {
                return house;
            }
            set
            {
                house = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Building
        {
            get
            {
                return building;
            }
            set
            {
                building = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Flat
        {
            get
            {
                return flat;
            }
            set
            {
                flat = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Entrance
        {
            get
            {
                return entrance;
            }
            set
            {
                entrance = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Floor
        {
            get
            {
                return floor;
            }
            set
            {
                floor = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Doorphone
        {
            get
            {
                return doorphone;
            }
            set
            {
                doorphone = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string ExternalCartographyId
        {
            get
            {
                return externalCartographyId;
            }
            set
            {
                externalCartographyId = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string AdditionalInfo
        {
            get
            {
                return additionalInfo;
            }
            set
            {
                additionalInfo = value;
            }
        }
        /// <summary>
        /// Guid.Empty is the default for Id, so an unassigned Id is omitted from the contract and
        /// comes back as Guid.Empty after deserialization.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Room
        {
            get { return room; }
            set { room = value; }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
    }
}
