// Stand-in for the orders database at OrdersBase.MyBaseUrl (OrdersUpload.*): POST /Order and POST /OrderSplit keep
// each order and split list received (answering how many it holds); it also serves its stored images.
using System.Collections.Generic;
using System.Text;

namespace HostStub.Servers
{
    public partial class OrdersDatabase : ImageServer
    {
        public List<string> Orders { get; } = new List<string>();
        public List<string> Splits { get; } = new List<string>();

        protected override byte[] Handle(string method, string path, string body)
        {
            var list = method != "POST" ? null : path == "/Order" ? Orders : path == "/OrderSplit" ? Splits : null;
            if (list == null) return base.Handle(method, path, body);
            list.Add(body);
            return Encoding.UTF8.GetBytes(list.Count.ToString());
        }
    }
}
