using System;
using System.Collections.Generic;
using System.Linq;
using OrderSyncCore;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Organization.Sections;

namespace SmartOrderPlugin
{
    public class Clients
    {
        /// <summary>The host's clients (OrderDataExchange.GetClients adds the ones not yet held).</summary>
        public List<IClient> List { get; } = new List<IClient>();

        /// <summary>The tables of each section, by section id.</summary>
        public Dictionary<Guid, List<ITable>> Tables { get; } = new Dictionary<Guid, List<ITable>>();

        public void GetExtTable(IRestaurantSection section)
        {
            Tables[section.Id] = section.Tables.ToList();
            OrderDataExchange.GetClients(List);
        }
    }
}
