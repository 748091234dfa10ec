namespace OrderFilters
{
    internal static class Transaction
    {
        /// <summary>
        /// Id of the order a timed transaction created without a table; TransactionTimerTimer deletes it.
        /// </summary>
        public static string order75;
    }
}
