// Stand-in for the billing service that dataGetter.requestAPI asks (ClientSettings.BillingServiceUri):
// answers the uses and the maximum it holds; unpaid (no uses allowed) unless a test sets them.
using System.Net;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public sealed class Billing : JsonServer
    {
        public int NumberOfUses, MaximumNumberOfUses;

        protected override (int, object) Handle(HttpListenerRequest request, JObject body) =>
            (200, new { numberOfUses = NumberOfUses, maximumNumberOfUses = MaximumNumberOfUses });
    }
}
