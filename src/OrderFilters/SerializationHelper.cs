namespace OrderFilters
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;

    internal static class SerializationHelper
    {
        /// <summary>
        /// XML by the DataContract attributes of the object's type, UTF-8, no declaration.
        /// </summary>
        public static string SerializeToString(object obj)
        {
            using (var ms = new MemoryStream())
            {
                new DataContractSerializer(obj.GetType()).WriteObject(ms, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
