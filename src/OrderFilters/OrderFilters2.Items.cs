namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;

    internal partial class OrderFilters2
    {
        internal ClientResponse SetOpenPrice07(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse GetOrder10(ClientRequest rqst, DeviceLicence devLic) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse AddOrderGuest13(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse ChangeComment14(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse ChangeCourse15(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse MoveOrderItemProduct16(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse SplitItem18(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse AddOrderItemProduct24(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse MultiChangeOrderItemProductAmount25(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse MultiDeleteOrderItemProduct26(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse ChangeModifiersAmount27(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse SetProdSize41(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse AddOrderItemCompound45(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse AddPreliminaryOrder47(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse AddOrderCombo61(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
    }
}
