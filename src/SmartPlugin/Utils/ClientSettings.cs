namespace SmartPlugin.Utils
{
    public static class ClientSettings
    {
        /// <summary>
        /// Address of the billing service; empty until set.
        /// </summary>
        public static string BillingServiceUri { get; set; } = "";
    }
}
