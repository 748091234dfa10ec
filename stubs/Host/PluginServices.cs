// The in-memory host stand-in: the services plug-ins offer each other through the host, by name.
using System;
using System.Collections.Generic;

namespace HostStub
{
    public sealed partial class HostData
    {
        /// <summary>Each service takes (method, request JSON) and gives its reply JSON.</summary>
        public Dictionary<string, Func<string, string, string>> PluginServices { get; } = new Dictionary<string, Func<string, string, string>>();
    }

    public sealed partial class Operations
    {
        public string CallPluginService(string serviceName, string method, string request) =>
            data.PluginServices.TryGetValue(serviceName, out var service) ? service(method, request) : throw new InvalidOperationException("No plug-in service " + serviceName);
    }
}
