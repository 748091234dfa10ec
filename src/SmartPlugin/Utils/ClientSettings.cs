namespace SmartPlugin.Utils
{
    public static class ClientSettings
    {
        /// <summary>
        /// Address of the billing service, on the plug-in's cloud server as the other services' addresses are.
        /// </summary>
        public static string BillingServiceUri { get; set; } = SmartOrderPlugin.Plugin.CloudServer + "/Billing";
    }
}
