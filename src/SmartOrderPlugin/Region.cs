/*
 * Names a region with an identifier, serialized through data contracts or field-based formatters.
 * An unset Id (Guid.Empty) or a null Name is left out of the output.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class Region
    {
        private Guid id;
        private string name;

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
    }
}
