using Resto.Front.Api.Data.Organization.Sections;
using System.IO;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Holds one hall section with its menu revision and product data zipped in memory; the stream
    /// is not serialized with the other models.
    /// </summary>
    public class Section
    {
        public IRestaurantSection RestaurantSection { get; set; }
        public string Hash { get; set; }
        public int MenuRevision { get; set; }
        public MemoryStream ProdMsZipped { get; set; }
    }
}
