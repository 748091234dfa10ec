using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Resto.Front.Api.Data.Orders;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Wire contract for one order line; each member is serialized only when it differs from its
    /// default, so a zero, false, empty Guid or null value is left out of the payload and the
    /// receiver reads it back as that default. An OpenPrice of 0 is sent, since only null is
    /// omitted for a nullable. Status, Level, ComboLevel, CompoundLevel, Course and Kind are
    /// omitted when they equal their zero enum value, so that value cannot be told apart from an
    /// unset one. Number and DefaultIndex go out as "N" and "Def", so renaming those properties
    /// keeps the wire names, while renaming any other member changes the payload. [Serializable]
    /// also exposes the compiler-generated backing fields to formatters that ignore the data
    /// contract.
    /// </summary>
    [DataContract]
    [Serializable]
    public class OrderElement
    {
        /// <summary>
        /// Порядок в PreviewItems (включая позиции, нижего уровня)
        /// </summary>
        [DataMember(Name = "N", EmitDefaultValue = false)]
        public int Number { get; set; }

        /// <summary>
        /// Для возможности POST заказа ( ID позиции в справочнике)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Guid { get; set; }

        /// <summary>
        /// Для возможности POST заказа ( ID временное для комбо)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid TempId { get; set; }

        /// <summary>
        /// Для возможности POST заказа ( ID позиции в меню)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid MenuId { get; set; }

        /// <summary>
        /// Для возможности POST заказа ( ID основной позиции в дочерних)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Parent { get; set; }

        /// <summary>
        /// Для возможности POST заказа ( ID гостя )
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Guest { get; set; }

        /// <summary>
        /// Для определения того, что позиция не активная (удалена)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public OrderItemStatus Status { get; set; }

        /// <summary>
        /// Уровень позиции
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public OrderItemLevel Level { get; set; }

        /// <summary>
        /// Уровень комбо-позиции
        /// Если формируется ComboBase то поле можно не задавать
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ComboLevel ComboLevel { get; set; }

        /// <summary>
        /// Уровень комбо-позиции
        /// Если формируется CompoundBase то поле можно не задавать
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public CompoundLevel CompoundLevel { get; set; }

        /// <summary>
        /// Закупочная группа
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid ProductGroupId { get; set; }

        /// <summary>
        /// Требуется печать позиции
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Modif { get; set; }

        /// <summary>
        /// Для COMBO, COMBO_COMMENT, COMBO_ITEM, COMPOUND, COMPOUND_COMMENT, COMPOUND_DISH_ROLE
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid ComboId { get; set; }

        /// <summary>
        /// Для COMPOUND
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid CompoundId { get; set; }

        /// <summary>
        /// Для COMBO_COMMENT, COMBO_ITEM, COMPOUND_COMMENT
        /// </summary>

        [DataMember(EmitDefaultValue = false)]
        public Guid Size { get; set; }

        /// <summary>
        /// Для OPEN_COMMENT
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string SizeName { get; set; }

        /// <summary>
        /// Для DISH_COMMENT
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Scale { get; set; }

        /// <summary>
        /// Для DISH
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Count { get; set; }

        /// <summary>
        /// Для DISH и COMMENT
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Text { get; set; }

        /// <summary>
        /// Для DISH. Комментарий к количеству
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CountText { get; set; }

        /// <summary>
        /// Для DISH
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Meas { get; set; }

        /// <summary>
        /// Тип с перечислением блюд
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public OrderItemCourse Course { get; set; }

        /// <summary>
        /// Итоговая сумма по позиции РЕСТОРАН за 1 блюдо (Для открытого блюда используется OpenPrice)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal ResSum { get; set; }

        /// <summary>
        /// Итоговая сумма по позиции ГОСТЬ за 1 блюдо  (Для открытого блюда используется OpenPrice)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Sum { get; set; }

        /// <summary>
        /// Omitted from the payload when zero, so a free line and a line without a price arrive the
        /// same way. OpenPrice is nullable so that an open dish can carry an explicit zero price.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal Price { get; set; }

        /// <summary>
        /// Цена открытого блюда
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal? OpenPrice { get; set; }

        /// <summary>
        /// Для открытых блюд
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsPricePredefined { get; set; }

        /// <summary>
        /// Для COMPOUND
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal MinCount { get; set; }

        /// <summary>
        /// Для COMPOUND
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public decimal MaxCount { get; set; }

        /// <summary>
        /// Может ли блюдо быть блюдом по умолчанию для COMPOUND
        /// </summary>
        [DataMember(Name = "Def", EmitDefaultValue = false)]
        public int DefaultIndex { get; set; }

        /// <summary>
        /// Для COMPOUND_DISH_ROLE
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Hide { get; set; }

        /// <summary>
        /// Serialized as an int and dropped when 0, so a receiver treating absence as 0 sees the
        /// same value.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int Free { get; set; }

        /// <summary>
        /// Основная ли позиция для COMPOUND_DISH_ROLE
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Indp { get; set; }

        /// <summary>
        /// Время печати
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? PrintTime { get; set; }

        /// <summary>
        /// Время приготовления
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? CookingFinishTime { get; set; }

        /// <summary>
        /// Время начала приготовления
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? CookingStartTime { get; set; }

        /// <summary>
        /// Время подачи 
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? ServeTime { get; set; }

        /// <summary>
        /// Тип позиции , (точнее группа в которой была позиция) для OPEN_COMMENT
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ProductType2 Kind { get; set; }

        /// <summary>
        /// Скрыта ли продуктовая группа , в которой была позиция (для OPEN_COMMENT)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Hided { get; set; }

        /// <summary>
        /// Kept separately from Status; a false value is never transmitted, so only lines marked
        /// true carry this member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Только для DISH
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<string> Allerg { get; set; }

        /// <summary>
        /// Sent only when non-null; an empty string is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Mark { get; set; }

        /// <summary>
        /// Carried apart from Mark and not derived from it here, so the two can disagree in a
        /// payload.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsMarked { get; set; }

        /// <summary>
        /// False is the default and is left out, so the receiver must treat a missing member as not
        /// allowed.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool CanSetOpenPrice { get; set; }

        /// <summary>
        /// Cooking state flag sent alongside CookingStartTime; the two are set independently on
        /// this type.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Started { get; set; }

        /// <summary>
        /// Dropped when false, like every bool here, so only completed lines carry it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsOver { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal? Quantity { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public decimal? Weight { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<string> Images { get; set; }

        public OrderElement()
        {
        }

        public OrderElement(OrderItemStatus status, Guid guest, DateTime printTime, Guid parent, Guid comboId, int number, decimal resSum, decimal sum,
            bool indp, Guid menuId, decimal? quantity, Guid guid, List<string> images,
            Guid productGroupId, string text, decimal count, decimal? weight, Guid size)
        {
            Status = status;
            Guest = guest;
            PrintTime = printTime;
            Parent = parent;
            ComboId = comboId;
            Number = number;
            ResSum = resSum;
            Sum = sum;
            Indp = indp;
            MenuId = menuId;
            Quantity = quantity;
            Guid = guid;
            Images = images;
            ProductGroupId = productGroupId;
            Text = text;
            Count = count;
            Weight = weight;
            Size = size;
        }
    }
}
