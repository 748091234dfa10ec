/*
 * Passes a message unchanged to Plugin.Log, giving OrderFilters code one logging entry point.
 */
namespace OrderFilters
{
    using SmartOrderPlugin;

    internal static class PluginLogger
    {
        public static void Write(string message)
        {
            Plugin.Log(message);
        }
    }
}
