namespace SmartOrderPlugin
{
    public class Allergen
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
