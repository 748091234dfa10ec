using System.Runtime.Serialization;

namespace serviceLib
{
    [DataContract]
    public class PluginUpdate
    {
    }
}
