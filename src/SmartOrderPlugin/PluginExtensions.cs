/*
 * Parses a JSON string into T with the data contract serializer. It reads the text as UTF-8 and
 * expects dictionaries as plain objects keyed by member name, not as arrays of Key/Value pairs.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace SmartOrderPlugin
{
    public static class PluginExtensions
    {
        public static T ParseJson<T>(this string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (T)serializer.ReadObject(stream);
        }
    }
}
