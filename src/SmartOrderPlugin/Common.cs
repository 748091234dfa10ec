using System.Net.Http;
using System.Reactive;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.Organization;

namespace SmartOrderPlugin
{
    public abstract class Common
    {
        /// <summary>
        /// Common is abstract, so whatever fills this field must be an instance of a derived class.
        /// </summary>
        internal static Common sharedInstance;

        public static void RestInfo(IRestaurant rest, ITerminalsGroup group, IPointOfSale pos)
        {
        }

        public static void CheckForUpdate()
        {
        }

        public static void RunAsAdmin(string plu)
        {
        }
    }
}
