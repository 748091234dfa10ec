namespace OrderFilters
{
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Assortment;
    using Resto.Front.Api.Data.Orders;
    using SmartOrderPlugin;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static OrderFilters.OrderItemEdits;
    using static OrderSyncCore.OrderDataExchange;

    internal partial class OrderFilters2
    {
        internal ClientResponse SetOpenPrice07(ClientRequest rqst) => OnOrder(rqst, (r, o) => Done(() => Ops.SetOrderItemOpenPrice(o, Item(o, r.id), (decimal)r.SalePrice)));

        /// <summary>
        /// The order a waiter sees: each guest with its lines (a combo's items and a compound's halves after them, modifiers and
        /// comment after their line), sums, the stop list and, for a guest card, the card service's results; num is the order's state (GetCourseStatus). devLic is the licence
        /// check's result that ProcessResponse hands over once the check has passed: the device takes (or renews) the order's lock.
        /// </summary>
        internal ClientResponse GetOrder10(ClientRequest rqst, DeviceLicence devLic) => OnOrder(rqst, (r, o) =>
        {
            var held = Plugin.LockedOrders.FirstOrDefault(l => l.OrderId == o.Id);
            if (held == null) Plugin.LockedOrders.Add(held = new LockedOrder { OrderId = o.Id });
            (held.License, held.TimeOut) = (devLic.id, DateTime.Now.AddMilliseconds(Transaction.interval));
            Plugin.OrdCloToAll();
            var lines = new List<OrderElement>();
            void Add(IOrderRootItem i, Guid parent, CompoundLevel half)
            {
                var combo = i as IOrderCombo;
                var compound = i as IOrderCompoundItem;
                var sum = i.Sum / i.Amount;
                lines.Add(new OrderElement
                {
                    Level = combo != null ? OrderItemLevel.Combo : compound != null ? OrderItemLevel.Compound : i.ItemType == OrderItemType.Service ? OrderItemLevel.Service : OrderItemLevel.Product,
                    ComboLevel = combo != null ? ComboLevel.ComboHeader : i.Combo != null ? ComboLevel.ComboItem : ComboLevel.NotCombo,
                    CompoundLevel = compound == null ? half : compound.RootItems.Count > 1 ? CompoundLevel.SplittedHeader : CompoundLevel.NotSplitted,
                    Guid = i.Id, Parent = parent, Guest = i.Guest?.Id ?? Guid.Empty, MenuId = compound?.Template?.Id ?? i.Product?.Id ?? Guid.Empty,
                    ComboId = (combo ?? i.Combo)?.Id ?? Guid.Empty, CompoundId = compound?.Template?.Id ?? Guid.Empty, ProductGroupId = i.Product?.ParentGroup?.Id ?? Guid.Empty,
                    Text = combo?.Name ?? compound?.Template?.Name ?? i.Product?.Name, Meas = i.Product?.MeasureUnit, Count = i.Amount, Course = i.Course,
                    Status = i.WorkflowStatus, Deleted = i.Deleted, Size = i.Size?.Id ?? Guid.Empty, SizeName = i.Size?.Name,
                    Price = i.Price, OpenPrice = i.OpenPrice, Sum = sum, ResSum = sum
                });
                lines.AddRange(i.ModifiersItems.Select(m => new OrderElement
                {
                    Level = m.ProductGroup == null ? OrderItemLevel.SimpleMod : OrderItemLevel.GroupMod, ComboLevel = i.Combo != null ? ComboLevel.ComboModifier : ComboLevel.NotCombo,
                    Parent = i.Id, MenuId = m.Product.Id, ProductGroupId = m.ProductGroup?.Id ?? Guid.Empty, Text = m.Product.Name, Count = m.Amount, Price = m.Price
                }));
                if (!string.IsNullOrEmpty(i.Comment)) lines.Add(new OrderElement { Level = OrderItemLevel.Comment, Parent = i.Id, Text = i.Comment });
                foreach (var h in compound?.RootItems ?? new IOrderRootItem[0]) Add(h, i.Id, h == compound.RootItems[0] ? CompoundLevel.Primary : CompoundLevel.Secondary);
                foreach (var c in combo == null ? new IOrderRootItem[0] : o.Items.Where(c => c.Combo == combo)) Add(c, i.Id, CompoundLevel.NotCompound);
            }
            foreach (var g in o.Guests.Append(null))
            {
                if (g != null) lines.Add(new OrderElement { Level = OrderItemLevel.Guest, Guid = g.Id, Text = g.Name });
                foreach (var i in o.Items.Where(i => i.Guest == g && i.Combo == null)) Add(i, Guid.Empty, CompoundLevel.NotCompound);
            }
            for (var n = 0; n < lines.Count; n++) lines[n].Number = n + 1;
            var view = DeliveryOrder.FromJSON(new Order(o)
            {
                OrderItems = lines, GuestsCount = o.Guests.Count, FullSum = o.Sum, ResultSum = o.Sum - o.DiscountSum,
                Discounts = o.OrderDiscounts.Select(d => new Discount { Id = d.Key.Id, Name = d.Key.Name, DiscountSum = d.Value }).ToList(), Courses = Threads.GetCoursesStatus(o),
                ProcessedPaymentsSum = o.Payments.Where(p => p.Status == PaymentStatus.Processed).Sum(p => p.Sum), Tables = o.Session?.Tables.Select(t => t.Id).ToList()
            }.ToJSON());
            if (view.Status == OrdStatus.New) view.Status = Threads.GetOrderStatus(o);
            return new ClientResponse { json = JsonSerializeObject(new OrderPackage { Order = view, StopList = Plugin.StopList, iikoCard = TempData.Read(o.Id.ToString()) == null ? null : iikoCard.GetPayments(o) }), num = GetCourseStatus(view, 0) };
        });

        /// <summary>A guest named str; answers its host id for the device's id.</summary>
        internal ClientResponse AddOrderGuest13(ClientRequest rqst) => OnOrder(rqst, (r, o) => Adding(new Guid[0], () => new[] { Changed(r.id, Ops.AddOrderGuest(o, r.Text).Id) }), true);
        internal ClientResponse ChangeComment14(ClientRequest rqst) => OnOrder(rqst, (r, o) => Done(() => Ops.ChangeOrderItemComment(o, Item(o, r.id), r.Text)));
        internal ClientResponse ChangeCourse15(ClientRequest rqst) => OnOrder(rqst, (r, o) => Done(() => Items(o, r).ForEach(i => Ops.ChangeOrderItemCourse(o, i, (OrderItemCourse)r.Rank))));

        /// <summary>The items go to guest gst, in the order that has that guest (else in their own order).</summary>
        internal ClientResponse MoveOrderItemProduct16(ClientRequest rqst) => OnOrder(rqst, (r, o) =>
        {
            var to = Ops.GetOrders().FirstOrDefault(x => x.Guests.Any(g => g.Id == r.GuestId)) ?? o;
            return Reply(new ChangedGuids { Guids = Items(o, r).Select(i => Changed(i.Id, Ops.MoveOrderItem(o, i, to, Guest(to, r.GuestId)).Id)).ToList() });
        });

        /// <summary>Takes dcm off the item into a new line.</summary>
        internal ClientResponse SplitItem18(ClientRequest rqst) => OnOrder(rqst, (r, o) =>
            Reply(new ChangedGuids { Guids = new List<ChangedGuids.ChangedGuid> { Changed(r.id, Ops.SplitOrderItem(o, Item(o, r.id), r.Price).Id) } }));

        /// <summary>Product pid of size siz (else its default size) with modifiers mds, amount dcm (else 1), guest gst, course nt, comment str.</summary>
        internal ClientResponse AddOrderItemProduct24(ClientRequest rqst) => OnOrder(rqst, (r, o) => Adding(new[] { r.ProductId }, () => new[] { AddProduct(o, r, null) }), true);

        /// <summary>A list of requests, each an item (ord, id) and its new amount dcm.</summary>
        internal ClientResponse MultiChangeOrderItemProductAmount25(ClientRequest rqst) => AnswerWith<List<RequestJSON>>(rqst, list => WithOrders(list.Select(r => r.OrderId).ToList(), orders => Done(() =>
        {
            for (var n = 0; n < list.Count; n++)
                Ops.ChangeOrderItemAmount(orders[n], Item(orders[n], list[n].id), list[n].Price);
        })));

        /// <summary>The items (gds, else id) are deleted with removal type typ.</summary>
        internal ClientResponse MultiDeleteOrderItemProduct26(ClientRequest rqst) => OnOrder(rqst, (r, o) => o.Status == OrderStatus.Closed ? Error(171)
            : Done(() => Items(o, r).ForEach(i => Ops.DeleteOrderItem(o, i, Ops.GetRemovalTypes().FirstOrDefault(t => t.Id == r.TypeId)))));

        /// <summary>Modifier amounts of item id: mds id the modifier, cnt its amount (0 removes it), pid a compound half instead of the item.</summary>
        internal ClientResponse ChangeModifiersAmount27(ClientRequest rqst) => OnOrder(rqst, (r, o) => Done(() =>
        {
            foreach (var m in r.Modifiers.GroupBy(m => m.ParentId == Guid.Empty ? r.id : m.ParentId))
                Ops.ChangeOrderItemModifiers(o, Item(o, m.Key), Mods(m.Select(x => (x.id, x.Count))));
        }));

        internal ClientResponse SetProdSize41(ClientRequest rqst) => OnOrder(rqst, (r, o) => Done(() =>
        {
            var item = Item(o, r.id);
            Ops.ChangeOrderItemSize(o, item, Size(item.Product, r.SizeId));
        }));

        internal ClientResponse AddOrderItemCompound45(ClientRequest rqst) => AnswerWith<CompoundItem>(rqst, c => WithOrder(c.OrderId, o => Adding(Halves(c), () => AddCompound(o, c, null)), true));

        /// <summary>The total of a preliminary order (sum), priced from the menu and sizes; no order is created.</summary>
        internal ClientResponse AddPreliminaryOrder47(ClientRequest rqst) => AnswerWith<PreliminaryOrder>(rqst, p => p.Products.Any(x => Ops.GetProductById(x.Id) == null) ? Error(60) : new ClientResponse
        {
            sum = p.Products.Sum(x => x.Amount * (PriceOf(Ops.GetProductById(x.Id), x.ProductSizeId)
                + (x.Modifiers ?? new List<PreliminaryModifier>()).Sum(m => m.Amount * PriceOf(Ops.GetProductById(m.Id), Guid.Empty))))
        });

        /// <summary>A combo: its products (OrderRootItems) and compounds (Items) belong to it; answers the host ids of all.</summary>
        internal ClientResponse AddOrderCombo61(ClientRequest rqst) => AnswerWith<OrderCombo>(rqst, c => WithOrder(c.OrderId, o =>
        {
            var roots = c.OrderRootItems ?? new List<RequestJSON>();
            var items = c.Items ?? new List<CompoundItem>();
            return Adding(roots.Select(r => r.ProductId).Concat(items.SelectMany(Halves)), () =>
            {
                var combo = Ops.AddOrderComboItem(o, c.Name, c.Price, c.Amount == 0 ? 1 : c.Amount, Guest(o, c.GuestId));
                return new[] { Changed(c.Id, combo.Id) }.Concat(roots.Select(r => AddProduct(o, r, combo)).ToList()).Concat(items.SelectMany(i => AddCompound(o, i, combo)).ToList());
            });
        }, true));
    }

    /// <summary>What the item commands share (kept out of OrderFilters2 so that its other parts keep their own names).</summary>
    internal static class OrderItemEdits
    {
        internal static IOperationService Ops => PluginContext.Operations;

        internal static ClientResponse OnOrder(ClientRequest rqst, Func<RequestJSON, IOrder, ClientResponse> handle, bool change = false) =>
            OrderFilters2.Answer(rqst, r => WithOrder(r.OrderId, o => handle(r, o), change));

        /// <summary>The order of the id; one that is to change (change) must not be closed (error 152).</summary>
        internal static ClientResponse WithOrder(Guid id, Func<IOrder, ClientResponse> handle, bool change = false) =>
            WithOrders(new[] { id }, o => change && o[0].Status == OrderStatus.Closed ? OrderFilters2.Error(152) : handle(o[0]));

        /// <summary>The orders of the ids, in their order; the first the host does not have answers OrderNotFound.</summary>
        internal static ClientResponse WithOrders(IList<Guid> ids, Func<List<IOrder>, ClientResponse> handle)
        {
            var orders = ids.Select(id => Ops.GetOrdersByIdOrNumber(id)).ToList();
            return orders.Contains(null) ? OrderNotFound(ids[orders.IndexOf(null)], 0) : handle(orders);
        }

        /// <summary>Answer for a payload that is not a RequestJSON.</summary>
        internal static ClientResponse AnswerWith<T>(ClientRequest rqst, Func<T, ClientResponse> handle) =>
            OrderFilters2.Answer(new ClientRequest { command = rqst.command }, _ => handle(JsonDeserializeObject<T>(rqst.request)));

        internal static ClientResponse Done(Action change)
        {
            change();
            return new ClientResponse();
        }

        /// <summary>Adding an unknown product is error 60; else the host ids of what was added.</summary>
        internal static ClientResponse Adding(IEnumerable<Guid> products, Func<IEnumerable<ChangedGuids.ChangedGuid>> add) =>
            products.Any(id => Ops.GetProductById(id) == null) ? OrderFilters2.Error(60) : OrderFilters2.Reply(new ChangedGuids { Guids = add().ToList() });

        internal static ChangedGuids.ChangedGuid Changed(Guid old, Guid id) => new ChangedGuids.ChangedGuid { Old = old, New = id };

        internal static IOrderRootItem Item(IOrder o, Guid id) => o.Items.Concat(o.Items.OfType<IOrderCompoundItem>().SelectMany(c => c.RootItems)).First(i => i.Id == id);

        /// <summary>The items gds, else the item id (or, with all, all the order's items).</summary>
        internal static List<IOrderRootItem> Items(IOrder o, RequestJSON r, bool all = false) =>
            all && r.GroupIds == null ? o.Items.ToList() : (r.GroupIds ?? new List<Guid> { r.id }).Select(id => Item(o, id)).ToList();

        internal static IOrderGuest Guest(IOrder o, Guid id) => id == Guid.Empty ? null : o.Guests.First(g => g.Id == id);

        internal static IEnumerable<Guid> Halves(CompoundItem c) => new[] { c.Primary, c.Secondary }.Where(h => h != null).Select(h => h.MenuId);

        /// <summary>One of the product's sizes; without an id its default (or first) size, none for a product without sizes.</summary>
        internal static IProductSize Size(IProduct p, Guid id)
        {
            var sizes = Ops.GetProductsScales(false).Where(s => s.Product.Id == p.Id).SelectMany(s => s.Sizes).ToList();
            return id == Guid.Empty ? sizes.FirstOrDefault(s => s.IsDefault) ?? sizes.FirstOrDefault() : sizes.First(s => s.Id == id);
        }

        /// <summary>The price in the current visit's price category, else the default price; a size's own price, else times its multiplier.</summary>
        internal static decimal PriceOf(IProduct p, Guid sizeId)
        {
            var size = Size(p, sizeId);
            var price = p.Prices.FirstOrDefault(x => x.PriceCategoryId == Ops.GetProductPriceCategoryForCurrentVisit(p)?.Id)?.Price ?? p.DefaultPrice;
            return size == null ? price : size.Price != 0 ? size.Price : price * size.Multiplier;
        }

        internal static List<(IProduct, int)> Mods(IEnumerable<(Guid id, int count)> mods) => (mods ?? new (Guid, int)[0]).Select(m => (Ops.GetProductById(m.id), m.count)).ToList();

        internal static List<(IProduct, int)> Mods(List<SimpleModifier> simple, List<GroupModifier> group) =>
            Mods((simple ?? new List<SimpleModifier>()).Select(m => (m.MenuId, m.Count)).Concat((group ?? new List<GroupModifier>()).Select(m => (m.MenuId, m.Count))));

        internal static ChangedGuids.ChangedGuid AddProduct(IOrder o, RequestJSON r, IOrderCombo combo)
        {
            var product = Ops.GetProductById(r.ProductId);
            return Changed(r.id, Ops.AddOrderProductItem(o, product, r.Price == 0 ? 1 : r.Price, Guest(o, r.GuestId), Size(product, r.SizeId), (OrderItemCourse)r.Rank, r.Text,
                Mods(r.Modifiers?.Select(m => (m.id, m.Count))), combo).Id);
        }

        /// <summary>A compound of template MenuId: halves Primary and Secondary (MenuId their products) with their modifiers, and common modifiers.</summary>
        internal static List<ChangedGuids.ChangedGuid> AddCompound(IOrder o, CompoundItem c, IOrderCombo combo)
        {
            var primary = Ops.GetProductById(c.Primary.MenuId);
            var item = Ops.AddOrderCompoundItem(o, Ops.GetCompoundItemTemplates().FirstOrDefault(t => t.Id == c.MenuId), primary, c.Secondary == null ? null : Ops.GetProductById(c.Secondary.MenuId),
                c.Count == 0 ? 1 : c.Count, Guest(o, c.GuestId), Size(primary, c.SizeId), c.Course, c.Comment,
                Mods(c.SimpleMods, c.GroupMods), Mods(c.Primary.SimpleMods, c.Primary.GroupMods), Mods(c.Secondary?.SimpleMods, c.Secondary?.GroupMods), combo);
            return new[] { Changed(c.Guid, item.Id) }.Concat(new[] { c.Primary, c.Secondary }.Where(h => h != null).Zip(item.RootItems, (h, i) => Changed(h.Guid, i.Id))).ToList();
        }
    }
}
