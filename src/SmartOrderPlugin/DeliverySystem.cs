using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
    public class DeliverySystem
    {
        public static DeliverySystem Instance { get; } = new DeliverySystem();

        private DeliverySystem()
        {
        }

        /// <summary>Deliveries are served only under the delivery licence module.</summary>
        public bool IsActive => Plugin.SmartOrderDeliveryModuleId != 0;

        /// <summary>The host's delivery settings as last notified (GetDeliverySystem).</summary>
        public DeliverySettings Settings { get; set; }

        /// <summary>The host's active deliveries (Plugin.GetExtDelivery) and their revision.</summary>
        public List<IDeliveryOrder> Deliveries { get; set; } = new List<IDeliveryOrder>();
        public int Revision { get; set; }

        /// <summary>The deliveries held belong to the session that ends.</summary>
        public void OnCloseSession()
        {
            Deliveries = new List<IDeliveryOrder>();
            Revision++;
        }
    }
}
