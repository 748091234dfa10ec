// The in-memory host stand-in: guests, order items with their modifiers and sizes, compounds and combos, and their edits.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;

namespace HostStub
{
    public partial class OrderGuest : Named, IOrderGuest { }

    public partial class Order
    {
        /// <summary>Replaced, not changed, on each new guest, so saved copies keep theirs.</summary>
        public List<IOrderGuest> Guests { get; set; } = new List<IOrderGuest>();
        IReadOnlyList<IOrderGuest> IOrder.Guests => Guests;
        internal IEnumerable<IOrderRootItem> AllItems => Items.Concat(Items.OfType<IOrderCompoundItem>().SelectMany(c => c.RootItems));
    }

    /// <summary>A modifier a product takes: its amount stays within MinAmount..MaxAmount; DefaultAmount comes with the product.</summary>
    public partial class ProductModifier
    {
        public IProduct Product { get; set; }
        public IProductGroup Group { get; set; }
        public int MinAmount { get; set; }
        public int MaxAmount { get; set; } = 1;
        public int DefaultAmount { get; set; }
    }

    public partial class Product
    {
        public List<ProductModifier> Modifiers { get; } = new List<ProductModifier>();

        /// <summary>The price in the current visit's price category, else the default price; a size's own price, else times its multiplier.</summary>
        public decimal PriceOf(IProductSize size)
        {
            var price = Prices.FirstOrDefault(p => p.PriceCategoryId == Host.Data.CurrentVisitPriceCategory?.Id)?.Price ?? DefaultPrice;
            return size == null ? price : size.Price != 0 ? size.Price : price * size.Multiplier;
        }
    }

    public partial class OrderItem
    {
        public IOrderGuest Guest { get; set; }
        public OrderItemCourse Course { get; set; }
        public string Comment { get; set; }
        public IProductSize Size { get; set; }
        public decimal Price { get; set; }
        public decimal? OpenPrice { get; set; }
        public bool Deleted { get; set; }
        public IRemovalType RemovalType { get; set; }
        public IOrderCombo Combo { get; set; }
        /// <summary>(Price, or the open price, plus the modifiers, with those of compound halves) times the amount.</summary>
        public decimal Sum => Deleted || Combo != null ? 0 : ((OpenPrice ?? Price) + Mods(this) + ((this as OrderCompoundItem)?.RootItems.Sum(Mods) ?? 0)) * Amount;
        private static decimal Mods(IOrderRootItem item) => item.ModifiersItems.Sum(m => m.Price * m.Amount);
    }

    public partial class OrderModifierItem
    {
        public IProductGroup ProductGroup { get; set; }
        public decimal Price { get; set; }
    }

    public partial class OrderCompoundItem { public ICompoundItemTemplate Template { get; set; } }
    public partial class OrderCombo { public string Name { get; set; } }

    public sealed partial class Operations
    {
        public IOrderGuest AddOrderGuest(IOrder order, string name)
        {
            var o = Editable(order);
            var guest = new OrderGuest { Name = name ?? "Guest " + (o.Guests.Count + 1) };
            o.Guests = o.Guests.Append(guest).ToList();
            Save(o, nameof(AddOrderGuest));
            return guest;
        }

        public IOrderProductItem AddOrderProductItem(IOrder order, IProduct product, decimal amount, IOrderGuest guest, IProductSize size, OrderItemCourse course, string comment, IEnumerable<(IProduct modifier, int amount)> modifiers, IOrderCombo combo = null) =>
            Added(order, Line(new OrderProductItem { Name = product.Name }, product, amount, guest, size, course, comment, modifiers, combo), nameof(AddOrderProductItem));

        /// <summary>The halves are the compound's RootItems; its price is the mean of theirs.</summary>
        public IOrderCompoundItem AddOrderCompoundItem(IOrder order, ICompoundItemTemplate template, IProduct primary, IProduct secondary, decimal amount, IOrderGuest guest, IProductSize size, OrderItemCourse course, string comment,
            IEnumerable<(IProduct modifier, int amount)> modifiers, IEnumerable<(IProduct modifier, int amount)> primaryModifiers, IEnumerable<(IProduct modifier, int amount)> secondaryModifiers, IOrderCombo combo = null)
        {
            var compound = Line(new OrderCompoundItem { Template = template }, primary, amount, guest, size, course, comment, modifiers, combo);
            compound.RootItems.Add(Line(new OrderProductItem { Name = primary.Name }, primary, amount, guest, size, course, null, primaryModifiers, combo));
            if (secondary != null) compound.RootItems.Add(Line(new OrderProductItem { Name = secondary.Name }, secondary, amount, guest, size, course, null, secondaryModifiers, combo));
            compound.Price = compound.RootItems.Average(i => i.Price);
            return Added(order, compound, nameof(AddOrderCompoundItem));
        }

        /// <summary>A combo comes from no menu product: its line's product has no id (Guid.Empty) and the combo's name.</summary>
        public IOrderCombo AddOrderComboItem(IOrder order, string name, decimal price, decimal amount, IOrderGuest guest) =>
            Added(order, new OrderCombo { Name = name, Product = new Product { Id = Guid.Empty, Name = name }, Price = price, Amount = amount, Guest = guest }, nameof(AddOrderComboItem));

        public void ChangeOrderItemModifiers(IOrder order, IOrderRootItem item, IEnumerable<(IProduct modifier, int amount)> modifiers) =>
            Edit(order, item, nameof(ChangeOrderItemModifiers), (o, i) => SetModifiers(i, i.ModifiersItems.Select(m => (m.Product, (int)m.Amount)).Concat(modifiers)));

        public void ChangeOrderItemAmount(IOrder order, IOrderRootItem item, decimal amount) =>
            Edit(order, item, nameof(ChangeOrderItemAmount), (o, i) => i.Amount = amount > 0 ? amount : throw new ArgumentOutOfRangeException(nameof(amount)));

        public void DeleteOrderItem(IOrder order, IOrderRootItem item, IRemovalType removalType) =>
            Edit(order, item, nameof(DeleteOrderItem), (o, i) => { i.Deleted = true; i.RemovalType = removalType; });

        public void ChangeOrderItemComment(IOrder order, IOrderRootItem item, string comment) => Edit(order, item, nameof(ChangeOrderItemComment), (o, i) => i.Comment = comment);
        public void ChangeOrderItemCourse(IOrder order, IOrderRootItem item, OrderItemCourse course) => Edit(order, item, nameof(ChangeOrderItemCourse), (o, i) => i.Course = course);
        public void SetOrderItemOpenPrice(IOrder order, IOrderRootItem item, decimal price) => Edit(order, item, nameof(SetOrderItemOpenPrice), (o, i) => i.OpenPrice = price);

        public void ChangeOrderItemSize(IOrder order, IOrderRootItem item, IProductSize size) =>
            Edit(order, item, nameof(ChangeOrderItemSize), (o, i) => i.Price = ((Product)i.Product).PriceOf(i.Size = SizeOf(i.Product, size)));

        public IOrderRootItem MoveOrderItem(IOrder order, IOrderRootItem item, IOrder toOrder, IOrderGuest toGuest)
        {
            var target = Editable(toOrder);
            Edit(order, item, nameof(MoveOrderItem), (o, i) =>
            {
                i.Guest = GuestOf(target, toGuest);
                if (target == o) return;
                o.Items = o.Items.Where(x => x != i).ToList();
                i.Id = Guid.NewGuid();
                target.Items = target.Items.Append(i).ToList();
            });
            if (target != order) Save(target, nameof(MoveOrderItem));
            return item;
        }

        public IOrderRootItem SplitOrderItem(IOrder order, IOrderRootItem item, decimal amount)
        {
            OrderItem part = null;
            Edit(order, item, nameof(SplitOrderItem), (o, i) =>
            {
                if (amount <= 0 || amount >= i.Amount) throw new ArgumentOutOfRangeException(nameof(amount));
                part = Line(new OrderProductItem { Name = i.Product.Name, OpenPrice = i.OpenPrice }, i.Product, amount, i.Guest, i.Size, i.Course, i.Comment, i.ModifiersItems.Select(m => (m.Product, (int)m.Amount)), i.Combo);
                i.Amount -= amount;
                o.Items = o.Items.SelectMany(x => x == i ? new[] { x, part } : new[] { x }).ToList();
            });
            return part;
        }

        private static Order Editable(IOrder order)
        {
            var o = order as Order ?? throw new ArgumentException("Not an order of this host");
            return o.Status == OrderStatus.Closed || o.Deleted ? throw new InvalidOperationException("Order " + o.Number + " is closed") : o;
        }

        private static IOrderGuest GuestOf(Order order, IOrderGuest guest) =>
            guest == null || order.Guests.Contains(guest) ? guest : throw new ArgumentException("Not a guest of order " + order.Number);

        /// <summary>A product with a size scale takes one of its sizes, any other product none.</summary>
        private IProductSize SizeOf(IProduct product, IProductSize size)
        {
            var sizes = data.Scales.Where(s => s.Product == product).SelectMany(s => s.Sizes).ToList();
            return size != null ? sizes.Contains(size) ? size : throw new InvalidOperationException(size.Name + " is no size of " + product.Name)
                : sizes.Count == 0 ? null : throw new InvalidOperationException(product.Name + " needs a size");
        }

        /// <summary>Each modifier of the product gets the last given amount, else its default; one it does not take or an amount out of its range is refused.</summary>
        private static void SetModifiers(OrderItem item, IEnumerable<(IProduct modifier, int amount)> given)
        {
            var scheme = ((Product)item.Product).Modifiers;
            var list = (given ?? new (IProduct, int)[0]).ToList();
            if (list.Any(g => !scheme.Any(m => m.Product == g.modifier)))
                throw new InvalidOperationException(item.Product.Name + " does not take a modifier given");
            var amounts = scheme.Select(m => (m, amount: list.Where(g => g.modifier == m.Product).Select(g => (int?)g.amount).LastOrDefault() ?? m.DefaultAmount)).ToList();
            if (amounts.FirstOrDefault(a => a.amount < a.m.MinAmount || a.amount > a.m.MaxAmount).m is ProductModifier wrong)
                throw new InvalidOperationException(wrong.Product.Name + " takes " + wrong.MinAmount + ".." + wrong.MaxAmount);
            item.ModifiersItems = amounts.Where(a => a.amount > 0).Select(a => new OrderModifierItem
            { Product = a.m.Product, ProductGroup = a.m.Group, Amount = a.amount, Price = ((Product)a.m.Product).PriceOf(null) }).ToList<IOrderModifierItem>();
        }

        private T Line<T>(T item, IProduct product, decimal amount, IOrderGuest guest, IProductSize size, OrderItemCourse course, string comment, IEnumerable<(IProduct modifier, int amount)> modifiers, IOrderCombo combo) where T : OrderItem
        {
            item.Product = product;
            item.Amount = amount > 0 ? amount : throw new ArgumentOutOfRangeException(nameof(amount));
            item.Guest = guest;
            item.Price = ((Product)product).PriceOf(item.Size = SizeOf(product, size));
            item.Course = course;
            item.Comment = comment;
            item.Combo = combo;
            SetModifiers(item, modifiers);
            return item;
        }

        private T Added<T>(IOrder order, T item, string command) where T : OrderItem
        {
            var o = Editable(order);
            GuestOf(o, item.Guest);
            o.Items = o.Items.Append(item).ToList();
            Save(o, command);
            return item;
        }

        private void Edit(IOrder order, IOrderRootItem item, string command, Action<Order, OrderItem> change)
        {
            var o = Editable(order);
            change(o, o.AllItems.Contains(item) ? (OrderItem)item : throw new ArgumentException("Not an item of order " + o.Number));
            Save(o, command);
        }

        /// <summary>The order's sum, and with it its percent discounts, follow its lines; then the change is committed and notified.</summary>
        private void Save(Order o, string command)
        {
            o.Sum = o.Items.OfType<OrderItem>().Sum(i => i.Sum);
            o.DiscountSum = o.OrderDiscounts.Values.Sum();
            Commit(o, command);
        }
    }
}
