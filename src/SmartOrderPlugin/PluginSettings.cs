/*
 * Persisted settings; a LastZReport of 0 is omitted when serialized.
 */
using System;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    [Serializable()]
    [DataContract()]
    public class PluginSettings
    {
        [DataMember(EmitDefaultValue = false)] public long LastZReport { get; set; }
    }
}
