/*
 * Plain data shape holding a name, an array of items that each carry only a name, and a nested
 * CoverResponseResult.
 */
namespace SmartPlugin.Utils
{
    public class QROffSignNew
    {
        public string name { get; set; }
        public Item[] items { get; set; }
        public CoverResponseResult result { get; set; }

        public class Item
        {
            public string name { get; set; }
        }
    }
}
