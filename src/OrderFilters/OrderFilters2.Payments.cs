namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetPayments30(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse EditPayment31(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse PayOrder32(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse EditDonation46(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse CancelBill56(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse GetBanquets33(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse BanquetEdit34(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse StartBanquet35(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse CancelReserve36(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse PrintBanquet37(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse PrintTableReservedCheque38(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse GetDeliveries71(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse DeliveryEdit72(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse DeliveryConfirm73(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse DeliveryReady74(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse DeliveryDispatch75(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
        internal ClientResponse DeliveryDelivered76(ClientRequest rqst) { throw new NotImplementedException("issue 9"); }
    }
}
