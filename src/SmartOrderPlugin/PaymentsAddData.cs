/*
 * Plain holder of four strings: payment, order, card PAN and card type, with no validation.
 */
using Resto.Front.Api;

namespace SmartOrderPlugin
{
    public class PaymentsAddData
    {
        public string payment { get; set; }
        public string order { get; set; }
        public string PAN { get; set; }
        public string CardType { get; set; }

    }
}
