// Stand-in for the host's plug-in API: the order-level, kitchen and service-print calls the plug-in makes (not the real product).
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Orders
{
    public partial interface IOrder
    {
        /// <summary>The discounts applied to the order, with their sums.</summary>
        IReadOnlyDictionary<IDiscountType, decimal> OrderDiscounts { get; }
    }
}

namespace Resto.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>A flexible sum replaces the type's percent of the order sum.</summary>
        void AddOrderDiscount(IOrder order, IDiscountType type, decimal? flexibleSum);
        void DeleteOrderDiscount(IOrder order, IDiscountType type);
        void SetOrderType(IOrder order, IOrderType type);
        void SetOrderPriceCategory(IOrder order, IPriceCategory category);
        void ChangeOrderWaiter(IOrder order, IUser waiter);
        void ChangeOrderTables(IOrder order, IReadOnlyList<ITable> tables);
        /// <summary>The other orders' items move to the target; the other orders are deleted.</summary>
        void CombineOrders(IOrder target, IReadOnlyList<IOrder> others);
        void SendOrderItemsToKitchen(IOrder order, IReadOnlyList<IOrderRootItem> items);
        void ServeOrderItems(IOrder order, IReadOnlyList<IOrderRootItem> items);
        /// <summary>Service print of the items on the host's printer.</summary>
        void PrintOrderItems(IOrder order, IReadOnlyList<IOrderRootItem> items);
        void StartStopOrderService(IOrder order, IOrderServiceItem item, bool start);
    }
}
