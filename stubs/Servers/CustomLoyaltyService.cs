// Stand-in for the custom loyalty service CustomLoyalty calls at Plugin.LoyaltySystemAddress (check-in, undo,
// loyalty, payment limits per order): keeps guests by code with their wallets and products, the waiters' PINs
// and each order's checked-in guest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public sealed class CustomLoyaltyService : JsonServer
    {
        public HashSet<string> WaiterPins { get; } = new HashSet<string>();
        private Dictionary<string, JObject> Guests { get; } = new Dictionary<string, JObject>();
        /// <summary>The checked-in guest's code, by order.</summary>
        public Dictionary<Guid, string> CheckIns { get; } = new Dictionary<Guid, string>();

        /// <summary>A guest with a "Bonus" and a "Deposit" wallet.</summary>
        public void AddGuest(string code, string name, decimal bonus, decimal deposit, params string[] skus) =>
            Guests[code] = JObject.FromObject(new { WaiterMessage = "Guest " + name, ProductSKUs = skus, UserWallets = new[] {
                new { Id = Guid.NewGuid(), Name = "Bonus", Balance = bonus }, new { Id = Guid.NewGuid(), Name = "Deposit", Balance = deposit } } });

        protected override (int, object) Handle(HttpListenerRequest request, JObject body)
        {
            var path = request.Url.AbsolutePath.Split('/');   // /orders/{id}/{checkin|loyalty|limits}
            var order = Guid.Parse(path[2]);
            if (request.HttpMethod != "GET" && !WaiterPins.Contains((string)body["WaiterPin"] ?? ""))
                return (403, new { WaiterMessage = "Wrong waiter PIN" });
            if (request.HttpMethod == "POST")
            {
                if (!Guests.ContainsKey((string)body["Value"] ?? "")) return (404, new { WaiterMessage = "Unknown guest" });
                CheckIns[order] = (string)body["Value"];
            }
            if (request.HttpMethod == "DELETE") CheckIns.Remove(order);
            var guest = CheckIns.TryGetValue(order, out var code) ? Guests[code] : new JObject();
            decimal Sum(string wallet) => guest["UserWallets"]?.Where(w => (string)w["Name"] == wallet).Sum(w => (decimal)w["Balance"]) ?? 0;
            return (200, path[3] == "limits" ? new { BonusSum = Sum("Bonus"), DepositSum = Sum("Deposit") } : (object)guest);
        }
    }
}
