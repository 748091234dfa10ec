/*
 * Numbers product kinds, with Folder set to -1 below all the others, so default(ProductType2) is
 * Dish, not Folder.
 */
namespace SmartOrderPlugin
{
    public enum ProductType2
    {
        Folder = -1,
        Dish = 0,
        Goods = 1,
        Modifier = 2,
        Service = 3,
        Rate = 4,
        Petrol = 5,
        HalfFinishedGoods = 6,
        ExternalGoods = 7,
        ForPurchase = 8,
        Combo = 9,
        ScheduledService = 10,
        RegularItem = 11
    }
}
