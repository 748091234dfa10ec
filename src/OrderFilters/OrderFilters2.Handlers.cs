namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;
    using System.Net.Sockets;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetSections01(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse CheckRevision02(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetSettings03(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse PrintOrderItemProduct04(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse ConfirmTransaction05(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse ProlongTransaction06(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse SetOpenPrice07(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetCopertoConfig08(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetRemovalTypes09(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetLogFile11(ClientRequest rqst, byte[] bytes) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetOrderTypes21(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse SendNotification40(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse SendProdImage42(NetworkStream netStream, ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse ReferencesRequest48(NetworkStream netStream, ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse DiscountsRequest50(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetWaiters63(ClientRequest rqst) { throw new NotImplementedException("issue 4"); }
        internal ClientResponse GetOrder10(ClientRequest rqst, DeviceLicence devLic) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse AddOrderGuest13(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeComment14(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeCourse15(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse MoveOrderItemProduct16(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse EditDiscount17(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse SplitItem18(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse DeleteOrder19(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse CheckRevision22(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse AddOrderItemProduct24(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse MultiChangeOrderItemProductAmount25(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse MultiDeleteOrderItemProduct26(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeModifiersAmount27(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeProdStatus28(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse StartCooking29(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse SetOrderTypes39(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse SetProdSize41(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse AddOrderItemCompound45(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse AddPreliminaryOrder47(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeOrderTables54(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse CombineOrders55(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse AddOrderCombo61(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse ChangeOrderWaiter64(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse GetOrderSummary(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse SetPriceCategory79(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse UnlockOrder80(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse StartStopService82(ClientRequest rqst) { throw new NotImplementedException("issue 5"); }
        internal ClientResponse GetPayments30(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse EditPayment31(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse PayOrder32(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse EditDonation46(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse CancelBill56(ClientRequest rqst) { throw new NotImplementedException("issue 6"); }
        internal ClientResponse GetBanquets33(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse BanquetEdit34(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse StartBanquet35(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse CancelReserve36(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse PrintBanquet37(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse PrintTableReservedCheque38(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse SendClients43(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse GetDeliveries71(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse DeliveryEdit72(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse DeliveryConfirm73(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse DeliveryReady74(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse DeliveryDispatch75(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse DeliveryDelivered76(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse SearchStreets77(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse ClientEdit78(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse GetRegions81(ClientRequest rqst) { throw new NotImplementedException("issue 7"); }
        internal ClientResponse SumUpCredentials49(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse GuestCheckIn51(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse GuestCheckOut52(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse GuestCardData53(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ComoGuestCheckIn58(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ComoGuestCheckOut59(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ComoGuestSelection60(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
        internal ClientResponse ComoGiftCodes62(ClientRequest rqst) { throw new NotImplementedException("issue 8"); }
    }
}
