using System.Collections.Concurrent;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Plain keyed store of strings; Read gives null for a missing key.
    /// </summary>
    public static class TempData
    {
        private static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static string Read(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }

        public static void Write(string key, string value)
        {
            values[key] = value;
        }
    }
}
