// Stand-in for the host's plug-in API, written only from the calls the plug-in makes (not the real product):
// the waiter's sign-in by PIN, order types, regions, streets and client editing used by the hall commands.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>Null when no user has the PIN.</summary>
        ICredentials AuthenticateByPin(string pin);
        IReadOnlyList<IOrderType> GetOrderTypes();
        IReadOnlyList<IRegion> GetRegions();
        IReadOnlyList<IStreet> GetStreets();
        /// <summary>Creates the client with the id (a new one when empty) or changes it; its phones, emails and addresses are replaced.</summary>
        IClient EditClient(Guid id, string name, IEnumerable<string> phones, IEnumerable<string> emails,
            IEnumerable<(Guid streetId, string house, string building, string room, string comment)> addresses);
    }
}

namespace Resto.Front.Api.Data.Security
{
    public partial interface ICredentials { IUser User { get; } }
}

namespace Resto.Front.Api.Data.Brd
{
    public partial interface IRegion
    {
        Guid Id { get; }
        string Name { get; }
    }
}
