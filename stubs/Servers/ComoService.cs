// Stand-in for the Como loyalty plug-in's service "ComoPlugin", which the plug-in reaches through the host's
// CallPluginService: keeps members (phone, member id, gift codes) and the guests checked in to each order.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HostStub.Servers
{
    public sealed class ComoService
    {
        private List<JObject> Members { get; } = new List<JObject>();
        private readonly Dictionary<string, JObject> orders = new Dictionary<string, JObject>();

        /// <summary>Registers the service with the current host under its name.</summary>
        public ComoService() { Host.Data.PluginServices["ComoPlugin"] = Call; }

        public void AddMember(string firstName, string phone, string memberId, params string[] giftCodes) =>
            Members.Add(JObject.FromObject(new { firstName, phoneNumber = phone, customer = new { memberId, phoneNumber = phone }, GiftCodes = giftCodes }));

        /// <summary>A method on the order's guests; the reply carries the order's data, or an error.</summary>
        private string Call(string method, string json)
        {
            var request = JObject.Parse(json);
            var id = (string)request["order"];
            if (!orders.TryGetValue(id, out var data)) orders[id] = data = new JObject { ["orderId"] = id, ["clients"] = new JArray() };
            var clients = (JArray)data["clients"];
            var customer = request["customer"];
            bool Is(JToken m) => (string)m["phoneNumber"] == (string)customer?["phoneNumber"] || (string)m["customer"]["memberId"] == (string)customer?["memberId"];
            var client = clients.FirstOrDefault(Is);
            if (method == "Checkin")
            {
                var member = Members.FirstOrDefault(Is);
                if (member == null) return Error("Customer not found");
                if (client == null) clients.Add(member.DeepClone());
            }
            else if (method == "GiftCodes") data["giftCodes"] = new JArray(clients.SelectMany(c => c["GiftCodes"]));
            else if (client == null) return Error("Customer not checked in");
            else if (method == "CheckOut") client.Remove();
            else if (method == "GuestSelection") foreach (var c in clients) c["main"] = c == client;
            else return Error("Unknown method " + method);
            return new JObject { ["data"] = data }.ToString(Formatting.None);
        }

        private static string Error(string message) => new JObject { ["error"] = message }.ToString(Formatting.None);
    }
}
