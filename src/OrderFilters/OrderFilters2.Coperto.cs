/*
 * Replies with the configuration CopertoConfigHolder holds and puts Plugin.CopertoRevision in num,
 * so the payload and its revision travel together.
 */
namespace OrderFilters
{
    using CopertoConfigStorage;
    using SmartOrderPlugin;

    internal partial class OrderFilters2
    {
        internal ClientResponse GetCopertoConfig08(ClientRequest rqst) => Answer(rqst, _ =>
        {
            var response = Reply(CopertoConfigHolder.GetConfig());
            response.num = Plugin.CopertoRevision;
            return response;
        });
    }
}
