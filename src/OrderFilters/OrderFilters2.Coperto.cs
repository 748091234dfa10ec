namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetCopertoConfig08(ClientRequest rqst) { throw new NotImplementedException("issue 12"); }
    }
}
