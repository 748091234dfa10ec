/*
 * Keeps a front-end user with its credentials, a PIN string and the time it connected.
 */
#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;
    using Resto.Front.Api.Data.Security;

    #endregion

    public class WaiterCredentials
    {
        public ICredentials Credentials { get; set; }
        public IUser Waiter { get; set; }
        public String Pin { get; set; }
        public DateTime Connected { get; set; }
    }
}
