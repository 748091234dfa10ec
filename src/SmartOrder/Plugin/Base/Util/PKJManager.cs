/*
 * A process-wide key-value store that concurrent threads can use. SetValue adds or overwrites an
 * entry. GetValueOrDefault returns default(T) both for a missing key and for a value of another
 * type, so the caller cannot tell these two cases apart.
 */
using System.Collections.Concurrent;

namespace SmartOrder.Plugin.Base.Util
{
    /// <summary>
    /// Plain keyed value store.
    /// </summary>
    public static class PKJManager
    {
        private static readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

        public static void SetValue(string key, object value)
        {
            values[key] = value;
        }

        public static T GetValueOrDefault<T>(string key)
        {
            return values.TryGetValue(key, out var value) && value is T result ? result : default(T);
        }
    }
}
