// Stand-in for the loyalty-card service the plug-in's card client calls (access token, certificate info, user
// wallets, update) at Plugin's card-service address: keeps the login it accepts, the tokens it issued, guests with
// their cards and wallets, marketing campaigns, and the last order each guest's card was sent with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public sealed class CardService : JsonServer
    {
        public string Login { get; set; } = "card-login";
        /// <summary>Issued tokens and their validTill.</summary>
        public Dictionary<string, DateTime> Tokens { get; } = new Dictionary<string, DateTime>();
        public List<JObject> Guests { get; } = new List<JObject>();
        /// <summary>Campaigns {id, walletId, startDate, endDate, giftofferdiscountratetype}, offered with their wallet.</summary>
        public List<JObject> Campaigns { get; } = new List<JObject>();
        /// <summary>The last order sent to update, by card.</summary>
        public Dictionary<string, JObject> Orders { get; } = new Dictionary<string, JObject>();

        /// <summary>A guest with one wallet per balance.</summary>
        public void AddGuest(string name, string phone, string card, params decimal[] balances) =>
            Guests.Add(JObject.FromObject(new { cardNumber = card, cardTrack = "T" + card, userData = new { name, phone },
                userWallets = balances.Select((b, i) => new { id = Guid.NewGuid(), name = "Wallet " + (i + 1), balance = b }) }));

        protected override (int, object) Handle(HttpListenerRequest request, JObject body)
        {
            var path = request.Url.AbsolutePath;
            if (path == "/access_token")
            {
                if ((string)body["apiLogin"] != Login) return Fault(401, "Unknown apiLogin");
                var token = Guid.NewGuid().ToString("N");
                Tokens[token] = DateTime.Now.AddHours(1);
                return (200, new { token, validTill = Tokens[token] });
            }
            var bearer = request.Headers["Authorization"]?.Replace("Bearer ", "");
            if (bearer == null || !Tokens.TryGetValue(bearer, out var till) || till < DateTime.Now) return Fault(401, "Token expired");
            var req = body["request"];
            var credential = (string)(req["phoneNumber"] ?? req["authData"]?["credential"]);
            var guest = Guests.FirstOrDefault(g => (string)g["cardNumber"] == credential || (string)g["cardTrack"] == credential || (string)g["userData"]["phone"] == credential);
            if (guest == null) return Fault(404, "Guest not found");
            if (path != "/update") return (200, guest);   // certificate info and user wallets
            Orders[(string)guest["cardNumber"]] = (JObject)req["order"];
            return (200, new { loyaltyResults = guest["userWallets"].Select(w => new { wallet = w, allowTopupCard = true,
                applicableMarketingCampaigns = Campaigns.Where(c => (string)c["walletId"] == (string)w["id"]) }) });
        }

        private static (int, object) Fault(int status, string message) => (status, new { FaultCode = status.ToString(), errorMessage = message, FaultReason = status });
    }
}
