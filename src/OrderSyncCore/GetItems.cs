/*
 * Data contract with no members, so it serializes as an empty object.
 */
using System.Runtime.Serialization;

namespace OrderSyncCore
{
    [DataContract]
    public class GetItems
    {
    }
}
