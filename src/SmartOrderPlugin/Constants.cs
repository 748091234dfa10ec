/*
 * Declares numeric codes for request methods, order item levels, and separate status sets for
 * orders and for tables. Every member has an explicit value, so adding or reordering members does
 * not shift existing codes. The two status enums reuse many of the same names under different
 * numbers, so converting between them must go by name rather than by integer.
 */
namespace SmartOrderPlugin
{
    /// <summary>
    /// The codes have gaps: 20, 44 and 65 to 70 have no member. Casting one of those integers gives
    /// an unnamed value, which Enum.IsDefined rejects.
    /// </summary>
    public enum Methods
    {
        GetSections = 1,
        CheckRevision = 2,
        GetSettings = 3,
        PrintOrderItemProduct = 4,
        ConfirmTransaction = 5,
        ProlongTransaction = 6,
        SetOpenPrice = 7,
        GetCopertoConfig = 8,
        GetRemovalTypes = 9,
        GetOrder = 10,
        GetLogFile = 11,
        GetCard5Order = 12,
        AddOrderGuest = 13,
        ChangeComment = 14,
        ChangeCourse = 15,
        MoveOrderItemProduct = 16,
        EditDiscount = 17,
        SplitItem = 18,
        DeleteOrder = 19,
        GetOrderTypes = 21,
        CheckOrderRevision = 22,
        GetOrderOld = 23,
        AddOrderItemProduct = 24,
        MultiChangeOrderItemProductAmount = 25,
        MultiDeleteOrderItemProduct = 26,
        ChangeModifiersAmount = 27,
        ChangeProdStatus = 28,
        StartCooking = 29,
        GetPayments = 30,
        EditPayment = 31,
        PayOrder = 32,
        GetBanquets = 33,
        BanquetEdit = 34,
        StartBanquet = 35,
        CancelReserve = 36,
        PrintBanquet = 37,
        PrintTableReservedCheque = 38,
        SetOrderTypes = 39,
        SendNotification = 40,
        SetProdSize = 41,
        SendProdImage = 42,
        SendClients = 43,

        AddOrderItemCompound = 45,
        EditDonation = 46,
        AddPreliminaryOrder = 47,

        ReferencesRequest = 48,

        SumUpCredentials = 49,

        DiscountsRequest = 50,

        // Гости в заказе
        GuestCheckIn = 51,
        GuestCheckOut = 52,
        GuestCardData = 53,

        // Слияние
        ChangeOrderTables = 54,
        CombineOrders = 55,

        CancelBill = 56,

        // Категории цен.
        PriceCategoriesRequest = 57,

        // Como
        ComoCheckIn = 58,
        ComoCheckOut = 59,
        ComoGuestSelection = 60,

        AddOrderCombo = 61,

        // Como
        ComoGiftCodes  = 62,

        GetWaiters = 63,
        ChangeOrderWaiter = 64,

        GetDeliveries = 71,
        DeliveryEdit = 72,
        DeliveryConfirm = 73,
        DeliveryReady = 74,
        DeliveryDispatch = 75,
        DeliveryDelivered = 76,
        SearchStreets = 77,
        ClientEdit = 78,

        SetPriceCategory = 79,
        UnlockOrder = 80,
        GetRegions = 81,

        StartStopService = 82
    }

    /// <summary>
    /// Values run without gaps from 0 to 9, so default(OrderItemLevel) is Guest.
    /// </summary>
    public enum OrderItemLevel
    {
        Guest = 0,
        Product = 1,
        Combo = 2,
        Compound = 3,
        Coperto = 4,
        Service = 5,
        GroupMod = 6,
        SimpleMod = 7,
        Comment = 8,
        NewGuest = 9
    }

    // Статусы для заказа
    public enum OrdStatus
    {
        /// <summary>
        /// No member has the value 0, 4 or 6, so default(OrdStatus) matches no name.
        /// </summary>
        New = 2,
        Printed = 3,
        Bill = 7,
        Closed = 8,
        Expired = 5,
        /// <summary>
        /// Served is declared after Expired, but its code of 1 is the lowest in this set.
        /// </summary>
        Served = 1,
        Deleted = 9,
        Payment = 10,
        Cancel = 11,
        Cooking = 12,
        Create = 13,
        Close = 14,
        Ready = 15,
        Error = 16,
        Unknown = 17
    }

    // Статусы для столиков
    public enum TableStatus
    {
        /// <summary>
        /// Codes run from 1 to 14 with no 0, so default(TableStatus) is unnamed. Names shared with
        /// OrdStatus can differ in value: Bill is 2 here and 7 there, while Printed is 3 in both.
        /// </summary>
        New = 1,
        Bill = 2,
        Printed = 3,
        Expired = 4,
        Served = 5,
        Empty = 6,
        /// <summary>
        /// The Order_ members repeat OrdStatus names under other numbers; for example,
        /// Order_Payment is 7 here, but Payment is 10 in OrdStatus.
        /// </summary>
        Order_Payment = 7,
        Order_Bill = 8,
        Order_Cancel = 9,
        Order_Cooking = 10,
        Order_Create = 11,
        Order_Close = 12,
        Order_Ready = 13,
        Order_Error = 14
    }

}
