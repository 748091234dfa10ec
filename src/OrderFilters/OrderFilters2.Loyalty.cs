namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse GuestCheckIn51(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse GuestCheckOut52(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse GuestCardData53(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse ComoGuestCheckIn58(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse ComoGuestCheckOut59(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse ComoGuestSelection60(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
        internal ClientResponse ComoGiftCodes62(ClientRequest rqst) { throw new NotImplementedException("issue 10"); }
    }
}
