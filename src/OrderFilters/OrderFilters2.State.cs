namespace OrderFilters
{
    using Resto.Front.Api.Data.Orders;
    using Timer = System.Timers.Timer;

    internal partial class OrderFilters2
    {
        /// <summary>
        /// Result of the plug-in's licence check; set only by a check that passes.
        /// </summary>
        private LicenceResponse licResp;

        /// <summary>
        /// Slots 1-5 of the timed transactions: the order held open and the timer that ends it (TransactionTimerTimer).
        /// </summary>
        internal static IOrder order_transac1, order_transac2, order_transac3, order_transac4, order_transac5;
        internal static Timer trtimer1, trtimer2, trtimer3, trtimer4, trtimer5;

        internal class LicenceResponse
        {
            public LicenceCheck schk;
        }

        internal class LicenceCheck
        {
            public DeviceLicence devLic;
        }

        internal class DeviceLicence
        {
            public System.Guid id;
            public byte[] bytes;
        }
    }
}
