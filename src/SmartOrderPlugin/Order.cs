/*
 * Holds a snapshot of a front-office order as a data contract written to JSON, next to
 * unserialized members that keep live host objects. The IOrder constructor copies identity, times,
 * flags and items from the host order and maps its status onto OrdStatus, while the parameterless
 * constructor leaves every member at its default. OrderId and OrderGuid read and write Id, and
 * OpeningTime and ClosingTime convert to and from OpenTime and CloseTime. ToJSON and ToString both
 * return the same JSON text.
 */
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class Order
    {
        /// <summary>
        /// Because every contract member omits its default, an order with number 0, no guests,
        /// false flags or Guid.Empty ids is written without those keys, and a reader gets the
        /// defaults back.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Number { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Guid> Tables { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TableNumber { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid WaiterId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool WaiterIsSessionOpen { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string WaiterName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// The nullable times are omitted while null, so a bill or close time only appears once it
        /// is set.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? BillTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime? CloseTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int GuestsCount { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public int EstGuestsCnt { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public OrdStatus Status { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<int> Courses { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal FullSum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal ResultSum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal ProcessedPaymentsSum { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsDelivery { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool IsBanquetOrder { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public bool BanquetStarted { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? BanquetTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int  Revision { get; set; }


        [DataMember(EmitDefaultValue = false)]
        public int ProdCnt { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid SectionId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Discount> Discounts { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<OrderElement> OrderItems { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<Guid> Customers { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid TypeId { get; set; }  // ID типа заказа

        [DataMember(EmitDefaultValue = false)]
        public decimal Limit { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Card { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid PriceCategory { get; set; }

        /// <summary>
        /// Card5Rev has no DataMember attribute, so it is never written to JSON and is lost on a
        /// round trip.
        /// </summary>
        public int Card5Rev { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime? ReadyPayTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsPreliminary { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string OrderType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid ParentId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Open { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Deleted { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool Voided { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid TableGuid { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid BillId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int RnD { get; set; }

        /// <summary>
        /// The members below are live host data or other names for members above; none of them is
        /// part of the contract.
        /// </summary>
        public Guid OrderId { get => Id; set => Id = value; }
        public Guid OrderGuid { get => Id; set => Id = value; }
        /// <summary>
        /// A default OpenTime maps to a default offset rather than being converted, and any other
        /// value converts implicitly. The setter keeps only value.DateTime, so the offset is
        /// dropped.
        /// </summary>
        public DateTimeOffset OpeningTime { get => OpenTime == default(DateTime) ? default(DateTimeOffset) : OpenTime; set => OpenTime = value.DateTime; }
        /// <summary>
        /// A null CloseTime reads as default(DateTimeOffset). Writing any year-1 value, such as
        /// that default, stores null again, so an unset close time round-trips as null.
        /// </summary>
        public DateTimeOffset ClosingTime { get => CloseTime ?? default(DateTimeOffset); set => CloseTime = value.Year == 1 ? (DateTime?)null : value.DateTime; }
        public IOrder OrderIn { get; set; }
        public List<IOrderRootItem> Items { get; set; }
        public StaffMember Opening { get; set; }
        public IUser Developer { get; set; }
        public IUser Operator { get; set; }
        public IUser Waiter { get; set; }
        public IUser EmployeeClosed { get; set; }

        public Order()
        {
        }

        /// <summary>
        /// Copies only part of the contract from the host order: tables, waiter, sums, guests and
        /// discounts stay at their defaults, OrderItems stays null, and the host order itself is
        /// kept in OrderIn.
        /// </summary>
        public Order(IOrder order)
        {
            OrderIn = order;
            Id = order.Id;
            Number = order.Number;
            OpeningTime = order.OpenTime;
            ClosingTime = order.CloseTime;
            // A close time in year 1 is the unset value, which marks the order open; it is the
            // same case in which ClosingTime stores null.
            Open = order.CloseTime.Year == 1;
            Deleted = order.Deleted;
            IsPreliminary = order.IsPreliminary;
            ReadyPayTime = order.ReadyPayTime;
            // With no creation device, the null-conditional leaves Opening null instead of
            // throwing.
            Opening = order.CreationDevice?.Employee;
            Developer = order.Developer;
            EmployeeClosed = order.Closer;
            // Only Closed, Deleted and Bill keep their meaning; any other host status becomes
            // OrdStatus.New.
            Status = order.Status == OrderStatus.Closed ? OrdStatus.Closed : order.Status == OrderStatus.Deleted ? OrdStatus.Deleted : order.Status == OrderStatus.Bill ? OrdStatus.Bill : OrdStatus.New;
            // ToList copies the item list at construction, so items added to the host order later
            // do not appear here.
            Items = order.Items.ToList();
        }

        /// <summary>
        /// OrderDataExchange.JsonSerializeObject: no type hints, dates as yyyy-MM-ddTHH:mm:ss.fff;
        /// DeliveryOrder.FromJSON reads it back with the same settings.
        /// </summary>
        public string ToJSON() => OrderSyncCore.OrderDataExchange.JsonSerializeObject(this);

        /// <summary>The order as it is sent to the orders database (OrdersUpload.SendOrder).</summary>
        public override string ToString() => ToJSON();

        /// <summary>
        /// Each read returns a new settings object, so one caller changing it does not affect
        /// another.
        /// </summary>
        internal static DataContractJsonSerializerSettings JsonSettings => new DataContractJsonSerializerSettings
        {
            DateTimeFormat = new DateTimeFormat("yyyy-MM-dd'T'HH:mm:ss.fff"),
            EmitTypeInformation = EmitTypeInformation.Never
        };
    }
}
