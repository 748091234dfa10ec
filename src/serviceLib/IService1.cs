/*
 * Declares a WCF contract with one operation that takes restaurant, cash and version details and
 * returns a PluginUpdate.
 */
using System.ServiceModel;
using System.Security.Cryptography;
using System.Xml.Serialization;
namespace serviceLib
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        PluginUpdate PluginUpdate(string restaurant, string cashid, byte pluginType, int ver, string pluginVersion, string iikoVersion);
    }
}
