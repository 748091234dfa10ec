/*
 * Data contract carrying login credentials plus optional affiliate values. The constructor fills
 * the four login fields and SetAffiliate fills the other two. Until SetAffiliate is called, the
 * affiliate fields stay null and are not serialized.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable]
    [DataContract]
    public class OAuthCredentials
    {
        [DataMember(EmitDefaultValue = false)]
        public string ClientId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ClientSecret { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Username { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Password { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string AffiliateApplication { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string AffiliateKey { get; set; }

        /// <summary>
        /// There is no parameterless constructor, but DataContractSerializer does not run
        /// constructors when reading, so deserialization still works.
        /// </summary>
        public OAuthCredentials(String clientId, String clientSecret, String username, String password)
        {
            this.ClientId = clientId;
            this.ClientSecret = clientSecret;
            this.Username = username;
            this.Password = password;
        }
        /// <summary>
        /// Overwrites both affiliate values together.
        /// </summary>
        public void SetAffiliate(String affiliateApplication, String affiliateKey)
        {
            this.AffiliateApplication = affiliateApplication;
            this.AffiliateKey = affiliateKey;
        }
    }
}
