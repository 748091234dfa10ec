// Stand-in for the billing service that dataGetter.requestAPI asks (ClientSettings.BillingServiceUri):
// answers the uses and the maximum it holds; unpaid (no uses allowed) unless a test sets them.
namespace HostStub
{
    public sealed class Billing : HttpStandIn
    {
        public int NumberOfUses, MaximumNumberOfUses;

        public Billing() : base("application/json") { }

        protected override string Answer(string body) =>
            "{\"numberOfUses\":" + NumberOfUses + ",\"maximumNumberOfUses\":" + MaximumNumberOfUses + "}";
    }
}
