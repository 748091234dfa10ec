using System.Runtime.Serialization;

namespace serviceLib
{
    [DataContract]
    public class PluginUpdate
    {
        /// <summary>The newer build's file; empty when the caller is up to date.</summary>
        [DataMember] public byte[] File { get; set; }
        [DataMember] public int Version { get; set; }
    }
}
