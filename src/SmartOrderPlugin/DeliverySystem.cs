using System;

namespace SmartOrderPlugin
{
    public class DeliverySystem
    {
        public static DeliverySystem Instance { get; } = new DeliverySystem();

        private DeliverySystem()
        {
        }

        public bool IsActive { get; set; }

        public void OnCloseSession()
        {
            throw new NotImplementedException("issue 3");
        }
    }
}
