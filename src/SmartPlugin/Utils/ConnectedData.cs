/*
 * Plain data holder for a use count and its maximum, which dataGetter.requestAPI fills from
 * downloaded JSON.
 */
namespace SmartPlugin.Utils
{
    public class ConnectedData
    {
        public int numberOfUses { get; set; }
        public int maximumNumberOfUses { get; set; }
    }
}
