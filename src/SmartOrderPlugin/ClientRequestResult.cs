/*
 * Result codes for client requests; only OrderNotFound, with value 1, is defined.
 */
namespace SmartOrderPlugin
{
    public enum ClientRequestResult
    {
        OrderNotFound = 1,
    }
}
