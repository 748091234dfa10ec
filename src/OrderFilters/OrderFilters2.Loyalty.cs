namespace OrderFilters
{
    using SmartOrderPlugin;
    using System;
    using System.Linq;

    internal partial class OrderFilters2
    {
        // The loyalty service's guest by code (str) for the order, checked in and out with the waiter's PIN (st).
        internal ClientResponse GuestCheckIn51(ClientRequest rqst) => Answer(rqst, request =>
            CustomLoyalty.CheckIn(request.OrderId, request.Text, request.Status) is CustomLoyalty.LoyaltyResponse r ? Reply(r) : Error(51));
        internal ClientResponse GuestCheckOut52(ClientRequest rqst) => Answer(rqst, request =>
            Reply(CustomLoyalty.UncheckIn(request.OrderId, request.Status)));

        // The card service's guest by phone (str) for the order, with the wallets of the guest's card.
        internal ClientResponse GuestCardData53(ClientRequest rqst) => Answer(rqst, request =>
        {
            var guest = new iikoCard().Authorize(request.Text, request.OrderId);
            return Reply(new Customer { Name = guest.userData?.name, CardNumber = guest.cardNumber, Phone = guest.userData?.phone,
                Wallets = iikoCard.UserWallets(guest.cardNumber)?.userWallets?.ToList() });
        });

        internal ClientResponse ComoGuestCheckIn58(ClientRequest rqst) => Como(rqst, Plugin.ComoCheckin);
        internal ClientResponse ComoGuestCheckOut59(ClientRequest rqst) => Como(rqst, Plugin.ComoCheckOut);
        internal ClientResponse ComoGuestSelection60(ClientRequest rqst) => Como(rqst, Plugin.ComoGuestSelection);
        internal ClientResponse ComoGiftCodes62(ClientRequest rqst) => Como(rqst, Plugin.ComoGiftCodes);

        /// <summary>The Como service's data for the order after the method, for the guest by phone (str) or member id (st).</summary>
        private static ClientResponse Como(ClientRequest rqst, string method) => Answer(rqst, request =>
        {
            var response = ComoPlugin.Call(method, new ComoPlugin.Request { order = request.OrderId,
                customer = new ComoPlugin.Customer { phoneNumber = request.Text, memberId = request.Status } });
            return response.data == null ? Error(51) : Reply(response.data);
        });
    }
}
