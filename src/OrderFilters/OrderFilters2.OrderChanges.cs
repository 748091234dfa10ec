namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse PrintOrderItemProduct04(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ConfirmTransaction05(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ProlongTransaction06(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse EditDiscount17(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse DeleteOrder19(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ChangeProdStatus28(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse StartCooking29(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse SetOrderTypes39(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ChangeOrderTables54(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse CombineOrders55(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ChangeOrderWaiter64(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse GetOrderSummary(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse SetPriceCategory79(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse UnlockOrder80(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse StartStopService82(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
    }
}
