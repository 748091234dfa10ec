namespace OrderFilters
{
    internal static class Transaction
    {
        /// <summary>
        /// Id of the order a timed transaction created without a table; TransactionTimerTimer deletes it.
        /// </summary>
        public static string orderId;

        /// <summary>
        /// Milliseconds an order stays held before TransactionTimerTimer ends its transaction: five minutes.
        /// </summary>
        public static double interval = 5 * 60 * 1000;
    }
}
