// Stand-in for the host's plug-in API: a call to a service that another plug-in offers through the host.
namespace Resto.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>Calls a method of the service another plug-in offers under serviceName; request and reply are JSON.</summary>
        string CallPluginService(string serviceName, string method, string request);
    }
}
