using System;
using Resto.Front.Api.Data.Organization.Sections;

namespace SmartOrderPlugin
{
    public class Clients
    {
        public void GetExtTable(IRestaurantSection section)
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
