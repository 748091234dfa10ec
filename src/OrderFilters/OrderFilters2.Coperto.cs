namespace OrderFilters
{
    using CopertoConfigStorage;
    using OrderSyncCore;
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetCopertoConfig08(ClientRequest rqst)
        {
            var config = CopertoConfigHolder.GetConfig();
            config.Revision = Plugin.CopertoRevision;
            return new ClientResponse { num = Plugin.CopertoRevision, json = OrderDataExchange.JsonSerializeObject(config) };
        }
    }
}
