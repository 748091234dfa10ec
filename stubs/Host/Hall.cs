// The in-memory host stand-in: waiters' PINs, order types, regions, streets and client editing.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace HostStub
{
    public sealed partial class HostData
    {
        public List<OrderTypeInfo> OrderTypes { get; } = new List<OrderTypeInfo>();
        public List<Region> Regions { get; } = new List<Region>();
        public List<Street> Streets { get; } = new List<Street>();
    }

    public partial class User { public string Pin { get; set; } }
    public partial class Region : Named, IRegion { }

    public sealed partial class Operations
    {
        public ICredentials AuthenticateByPin(string pin)
        {
            var u = data.Users.FirstOrDefault(x => x.Pin != null && x.Pin == pin);
            return u == null ? null : new Credentials { User = u };
        }

        public IReadOnlyList<IOrderType> GetOrderTypes() => data.OrderTypes.ToList();
        public IReadOnlyList<IRegion> GetRegions() => data.Regions.ToList();
        public IReadOnlyList<IStreet> GetStreets() => data.Streets.ToList();

        public IClient EditClient(Guid id, string name, IEnumerable<string> phones, IEnumerable<string> emails,
            IEnumerable<(Guid streetId, string house, string building, string room, string comment)> addresses)
        {
            lock (data)
            {
                var newAddresses = (addresses ?? new (Guid, string, string, string, string)[0]).Select(a => new Address
                {
                    Street = a.streetId == Guid.Empty ? null : data.Streets.FirstOrDefault(s => s.Id == a.streetId) ?? throw new ArgumentException("No street " + a.streetId),
                    House = a.house, Building = a.building, Room = a.room, Comment = a.comment
                }).ToList();
                var c = data.Clients.FirstOrDefault(x => id != Guid.Empty && x.Id == id);
                if (c == null) data.Clients.Add(c = new Client { Id = id == Guid.Empty ? Guid.NewGuid() : id });
                c.Name = name;
                c.Phones.Clear();
                c.Phones.AddRange((phones ?? new string[0]).Select(p => new Phone { PhoneNumber = p }));
                c.Emails.Clear();
                c.Emails.AddRange((emails ?? new string[0]).Select(e => new Email { Address = e }));
                c.Addresses.Clear();
                c.Addresses.AddRange(newAddresses);
                return c;
            }
        }
    }
}
