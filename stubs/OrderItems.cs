// Stand-in for the host's plug-in API: guests, order items, their modifiers and sizes, compounds and combos (from the plug-in's calls).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.Data.Orders
{
    public partial interface IOrderGuest
    {
        Guid Id { get; }
        string Name { get; }
    }

    public partial interface IOrder { IReadOnlyList<IOrderGuest> Guests { get; } }

    public partial interface IOrderRootItem
    {
        IOrderGuest Guest { get; }
        OrderItemCourse Course { get; }
        string Comment { get; }
        IProductSize Size { get; }
        decimal Price { get; }
        decimal? OpenPrice { get; }
        /// <summary>The line's total with its modifiers; nothing while deleted or inside a combo.</summary>
        decimal Sum { get; }
        bool Deleted { get; }
        IOrderCombo Combo { get; }
    }

    public partial interface IOrderModifierItem
    {
        /// <summary>The modifier group for a group modifier, null for a simple one.</summary>
        IProductGroup ProductGroup { get; }
        decimal Price { get; }
    }

    public partial interface IOrderCompoundItem { ICompoundItemTemplate Template { get; } }
    public partial interface IOrderCombo { string Name { get; } }
}

namespace Resto.Front.Api
{
    /// <summary>Item edits: each refuses a closed or deleted order, a size or modifier the product does not take, and notifies the order.</summary>
    public partial interface IOperationService
    {
        IOrderGuest AddOrderGuest(IOrder order, string name);
        IOrderProductItem AddOrderProductItem(IOrder order, IProduct product, decimal amount, IOrderGuest guest, IProductSize size, OrderItemCourse course, string comment, IEnumerable<(IProduct modifier, int amount)> modifiers, IOrderCombo combo = null);
        IOrderCompoundItem AddOrderCompoundItem(IOrder order, ICompoundItemTemplate template, IProduct primary, IProduct secondary, decimal amount, IOrderGuest guest, IProductSize size, OrderItemCourse course, string comment,
            IEnumerable<(IProduct modifier, int amount)> modifiers, IEnumerable<(IProduct modifier, int amount)> primaryModifiers, IEnumerable<(IProduct modifier, int amount)> secondaryModifiers, IOrderCombo combo = null);
        IOrderCombo AddOrderComboItem(IOrder order, string name, decimal price, decimal amount, IOrderGuest guest);
        /// <summary>Sets the amounts of the given modifiers (0 removes one); the others stay.</summary>
        void ChangeOrderItemModifiers(IOrder order, IOrderRootItem item, IEnumerable<(IProduct modifier, int amount)> modifiers);
        void ChangeOrderItemAmount(IOrder order, IOrderRootItem item, decimal amount);
        void DeleteOrderItem(IOrder order, IOrderRootItem item, IRemovalType removalType);
        void ChangeOrderItemComment(IOrder order, IOrderRootItem item, string comment);
        void ChangeOrderItemCourse(IOrder order, IOrderRootItem item, OrderItemCourse course);
        void SetOrderItemOpenPrice(IOrder order, IOrderRootItem item, decimal price);
        void ChangeOrderItemSize(IOrder order, IOrderRootItem item, IProductSize size);
        /// <summary>To another guest, or to another order (where the item gets a new id).</summary>
        IOrderRootItem MoveOrderItem(IOrder order, IOrderRootItem item, IOrder toOrder, IOrderGuest toGuest);
        /// <summary>Takes the amount off the item into a new line, which is returned.</summary>
        IOrderRootItem SplitOrderItem(IOrder order, IOrderRootItem item, decimal amount);
    }
}
