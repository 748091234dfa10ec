/*
 * Carries a user's identifier, type, session flag and several identifying strings as serializable
 * data. UserType comes from the Resto.Front.Api security namespace, so this class needs that
 * assembly both to compile and to deserialize.
 */
using System;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Security;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class User
    {
        private Guid id;
        private string name;
        private UserType type;
        private bool isSessionOpen;
        private string cellPhone;
        private string card;
        private string code;
        private string taxpayerId;
        private string insuranceNumber;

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
        /// Type is written only when it differs from the default value of its type. A user left at
        /// that default has no Type member in the output and reads back with the default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public UserType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        /// <summary>
        /// False is omitted, so a serialized user with no IsSessionOpen member reads back as false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsSessionOpen
        {
            get
            {
                return isSessionOpen;
            }
            set
            {
                isSessionOpen = value;
            }
        }
        /// <summary>
        /// CellPhone, Card, Code, TaxpayerId and InsuranceNumber are stored exactly as given.
        /// Nothing here trims, formats or checks them, and any of them left null is dropped from
        /// the serialized form.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CellPhone
        {
            get
            {
                return cellPhone;
            }
            set
            {
                cellPhone = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Card
        {
            get
            {
                return card;
            }
            set
            {
                card = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string TaxpayerId
        {
            get
            {
                return taxpayerId;
            }
            set
            {
                taxpayerId = value;
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public string InsuranceNumber
        {
            get
            {
                return insuranceNumber;
            }
            set
            {
                insuranceNumber = value;
            }
        }
    }
}
