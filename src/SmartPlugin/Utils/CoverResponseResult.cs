/*
 * Plain data holder with one string, inn, nested as the result of QROffSignNew.
 */
namespace SmartPlugin.Utils
{
    public class CoverResponseResult
    {
        public string inn { get; set; }
    }
}
