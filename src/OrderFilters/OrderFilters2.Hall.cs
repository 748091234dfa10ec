namespace OrderFilters
{
    using SmartOrderPlugin;
    using Resto.Front.Api;
    using System;
    using System.Linq;
    using System.Net.Sockets;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetSections01(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse CheckRevision02(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetSettings03(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetRemovalTypes09(ClientRequest rqst) => Answer(rqst, request =>
            Reply(PluginContext.Operations.GetRemovalTypes().Select(t => new RemovalType { Id = t.Id, Name = t.Name }).ToList()));
        internal ClientResponse GetLogFile11(ClientRequest rqst, byte[] bytes) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetOrderTypes21(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse CheckRevision22(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse SendNotification40(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse SendProdImage42(NetworkStream netStream, ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse SendClients43(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse ReferencesRequest48(NetworkStream netStream, ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse SumUpCredentials49(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse DiscountsRequest50(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetWaiters63(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse SearchStreets77(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse ClientEdit78(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetRegions81(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
    }
}
