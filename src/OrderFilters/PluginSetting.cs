/*
 * Builds two addresses once by appending the doc and help paths to Plugin.CloudServer.
 */
namespace OrderFilters
{
    using SmartOrderPlugin;

    internal static class PluginSetting
    {
        public static readonly string doc = Plugin.CloudServer + "/doc";
        public static readonly string help = Plugin.CloudServer + "/help";
    }
}
